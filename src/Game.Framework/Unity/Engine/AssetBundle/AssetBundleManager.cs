/*
 * Loads Unity asset bundles from the streaming-assets AssetBundles folder and caches them by name
 * in _bundles. Load and Unload work on one bundle synchronously through AssetBundle.LoadFromFile.
 * LoadAssetBundleAsync walks a list of names one at a time with LoadFromFileAsync, while the
 * UpdateProgress coroutine polls the current request, reports to progressDelegate and calls the
 * completion action. LoadAssetBundle(string[]) walks the list through chained WWW coroutines. Both
 * batch paths share fileNames, _currentCount, _totalResourceCount and _action, and each batch call
 * resets them.
 */
#region Header

using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Object = UnityEngine.Object;
#endregion

public class AssetBundleManager : SingleBase
{
    public delegate void UpdateProgressDelegate(AssetBundleProgress data);

    /// <summary>
    /// Bundles keyed by the name given by callers, which is the path relative to the AssetBundles
    /// folder. Load can store a null here when a file is missing.
    /// </summary>
    private Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Set only when a bundle named exactly "AssetBundles" is loaded through the WWW path.
    /// LoadDependencies and RemapVariantName need it.
    /// </summary>
    private AssetBundleManifest _manifest;
    private Action _action;
    private int _totalResourceCount;
    /// <summary>
    /// Index into fileNames of the bundle in flight, and also the count of bundles already
    /// finished.
    /// </summary>
    private int _currentCount;
    private string[] fileNames;
    /// <summary>
    /// Fraction of the whole batch, for example (1 + 0.5) / 4 = 0.375 while the second of four
    /// files is half loaded.
    /// </summary>
    private float _currentProgress;

    public AssetBundleManager.UpdateProgressDelegate progressDelegate;

    private AssetBundleProgress _assetBundleProgress;
    /// <summary>
    /// Variant suffixes in order of preference, where a lower index wins. While this is empty,
    /// RemapVariantName never finds a match.
    /// </summary>
    string[] m_variants = new string[] { };

    private static AssetBundleManager _instance;

    /// <summary>
    /// The instance is created on the first read and reused after that.
    /// </summary>
    public static AssetBundleManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AssetBundleManager();
            }
            return _instance;
        }
    }

    // Loads the bundle once (kept until Unload) and hands it to the callback.
    public void Load(string abName, Action<AssetBundle> callBack = null)
    {
        AssetBundle bundle = GetAssetBundle(abName);
        // A stored null also lands here, so the next Load of a missing file tries the disk again.
        if (bundle == null)
        {
            bundle = LoadFromFile(abName);
            _bundles[abName] = bundle;
        }
        if (callBack != null) callBack(bundle);
    }

    public void Unload(string abName)
    {
        AssetBundle bundle = GetAssetBundle(abName);
        // Passing false frees the bundle but keeps objects already loaded from it.
        if (bundle != null) bundle.Unload(false);
        _bundles.Remove(abName);
    }

    public AssetBundle LoadFromFile(string abName)
    {
        AssetBundle bundle = AssetBundle.LoadFromFile(GetStreamingAssetPathForDisc() + abName);

        return bundle;
    }

    public AssetBundle GetAssetBundle(string abName)
    {
        if (_bundles.ContainsKey(abName))
        {
            return _bundles[abName];
        }
        return null;
    }

    public void LoadAsset(string fileName, Action<string, AssetBundle> action)
    {
    }

    public void LoadAssetBundle(string[] fileName, Action action)
    {
        _action = action;
        _totalResourceCount = fileName.Length;
        _currentCount = 0;
        fileNames = fileName;
        // The array must not be empty. Each finished bundle starts the coroutine for the next one.
        Game.Mono.StartCoroutine(LoadAssetBundle(fileName[0], LoadAssetBundleCallback));
    }

    /// <summary>
    /// Request that UpdateProgress polls. It is null between batches.
    /// </summary>
    AssetBundleCreateRequest abcr;
    public void LoadAssetBundleAsync(string[] fileName, Action action)
    {
        _assetBundleProgress = new AssetBundleProgress();
        _action = action;
        _totalResourceCount = fileName.Length;
        _currentCount = 0;
        fileNames = fileName;
        // StartCoroutine runs the first pass straight away, while abcr is still null, so that pass
        // only yields. The request started on the next line is picked up on the following frame.
        APIGame.Instance().StartCoroutine(UpdateProgress());
        LoadFromFileAsync(fileNames[0]);
    }

    private void LoadFromFileAsync(string fileName)
    {
        Log.Debug("start load assetbundle:", fileName, TimeUtil.Milliseconds);
        abcr = AssetBundle.LoadFromFileAsync(GetStreamingAssetPathForDisc() + fileName);
    }

    private IEnumerator UpdateProgress()
    {
        while (_currentCount < _totalResourceCount)
        {
            if (abcr != null)
            {
                // The number of finished files plus the current fraction, divided by the file
                // count.
                _currentProgress = (_currentCount + abcr.progress) / _totalResourceCount;
                if (progressDelegate != null)
                {
                    _assetBundleProgress.fileName = fileNames[_currentCount];
                    _assetBundleProgress.crtFileProgress = abcr.progress;
                    _assetBundleProgress.totalProgress = 1;
                    _assetBundleProgress.fileTotalProgress = _currentCount + abcr.progress;
                    // The delegate therefore receives the file count. For three files with the
                    // second at 0.4, it gets fileTotalProgress 1.4 and totalProgress 3.
                    _assetBundleProgress.totalProgress = _totalResourceCount;
                    progressDelegate(_assetBundleProgress);
                }
                if (abcr.isDone)
                {
                    AssetBundle loaded = abcr.assetBundle;
                    Log.Debug("load assetbundle completed:", fileNames[_currentCount], TimeUtil.Milliseconds);
                    // A failed load is not cached, but the counter still advances, so that file is
                    // skipped.
                    if (loaded != null) _bundles[fileNames[_currentCount]] = loaded;
                    _currentCount++;
                    // This is true once every file is done. The while condition then ends the
                    // coroutine.
                    if (_currentCount > _totalResourceCount - 1)
                    {
                        //进度分配完成
                        abcr = null;
                        if (_action != null) _action();
                    }
                    else
                    {
                        LoadFromFileAsync(fileNames[_currentCount]);
                    }
                }
            }
            // A zero-second wait resumes the polling about once per frame.
            yield return new WaitForSeconds(0f);
        }
    }

    private void LoadAssetBundleCallback(string abName, AssetBundle assetBundle)
    {
        // The first bundle stored for a name is kept, and later ones are ignored.
        if (!_bundles.ContainsKey(abName))
        {
            _bundles.Add(abName, assetBundle);
        }
    }

    /// <summary>
    /// A name that is already cached costs one frame and moves on to the next file. Any other name
    /// goes through the WWW overload and is waited on.
    /// </summary>
    IEnumerator LoadAssetBundle(string abName, Action<string, AssetBundle> action = null)
    {
        if (_bundles.ContainsKey(abName))
        {
            yield return null;
            _currentCount++;
            if (_currentCount < _totalResourceCount)
                Game.Mono.StartCoroutine(LoadAssetBundle(fileNames[_currentCount], LoadAssetBundleCallback));
            else if (_action != null) _action();
        }
        else
        {
            // A one-argument call binds to the WWW overload, because C# prefers the candidate that
            // needs no default argument.
            yield return Game.Mono.StartCoroutine(LoadAssetBundle(abName));
        }
    }

    IEnumerator LoadAssetBundle(string abName)
    {
        using (WWW www = new WWW(GetStreamingAssetsPathForWWW() + abName))
        {
            yield return www;

            if (("AssetBundles").Equals(abName))
            {
                _manifest = www.assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            }

            if (www.isDone)
            {
                LoadAssetBundleCallback(abName, www.assetBundle);
            }
            // Only names from the batch list advance the counter. Dependency loads pass through
            // without moving the batch forward.
            if (fileNames.Contains(abName))
            {
                _currentCount++;
                if (_currentCount < _totalResourceCount)
                {
                    Game.Mono.StartCoroutine(LoadAssetBundle(fileNames[_currentCount], LoadAssetBundleCallback));
                }
                else
                {
                    if (_action != null) _action();
                }
            }
            www.Dispose();
        }
    }

    /// <summary>
    /// Loads every dependency of a bundle one after another, after remapping each to its preferred
    /// variant. The manifest must already be loaded.
    /// </summary>
    private IEnumerator LoadDependencies(string name)
    {
        //第一次加载 标示文件的情况
        if (("AssetBundles").Equals(name))
        {
            yield return 0;
        }
        else
        {
            if (_manifest == null)
            {
                Debug.LogError("Please Init assetBundleManifest by calling ResourcesManager init()");
            }

            string[] dependencies = _manifest.GetAllDependencies(name);
            for (int i = 0; i < dependencies.Length; i++)
            {
                dependencies[i] = RemapVariantName(dependencies[i]);
            }

            for (int i = 0; i < dependencies.Length; i++)
            {
                yield return Game.Mono.StartCoroutine(LoadAssetBundle(dependencies[i]));
            }
        }
    }

    /// <summary>
    /// Picks the variant whose suffix comes first in m_variants. With "ui.hd" and "ui.sd" in the
    /// manifest and m_variants {"sd","hd"}, "ui.hd" becomes "ui.sd". Names that have no variant, or
    /// that match no preferred suffix, come back unchanged.
    /// </summary>
    string RemapVariantName(string abName)
    {
        string[] bundlesWithVariant = _manifest.GetAllAssetBundlesWithVariant();


        if (Array.IndexOf(bundlesWithVariant, abName) < 0)
            return abName;

        string[] split = abName.Split('.');

        int bestFit = int.MaxValue;
        int bestFitIndex = -1;

        for (int i = 0; i < bundlesWithVariant.Length; i++)
        {
            string[] curSplit = bundlesWithVariant[i].Split('.');
            // Variant bundle names have the form name.variant, so curSplit[1] holds the suffix.
            if (curSplit[0] != split[0])
                continue;

            int found = Array.IndexOf(m_variants, curSplit[1]);

            if (found != -1 && found < bestFit)
            {
                bestFit = found;
                bestFitIndex = i;
            }
        }

        if (bestFitIndex != -1)
            return bundlesWithVariant[bestFitIndex];
        else
            return abName;
    }


    string GetStreamingAssetsPathForWWW()
    {
        if (Application.isEditor)
        {
			return "file://"+Application.streamingAssetsPath+"/AssetBundles/";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the streaming assets sit inside the APK, so the URL points into dataPath
            // with the !/assets/ prefix.
            return "jar:file://" + Application.dataPath + "!/assets/AssetBundles/";
        }
        else
        {
            return "file://" + Application.streamingAssetsPath + "/AssetBundles/";
        }
    }

    string GetStreamingAssetPathForDisc()
    {
        // This is a plain file path with no scheme, as AssetBundle.LoadFromFile takes.
        return Application.streamingAssetsPath + "/AssetBundles/";
    }
}
