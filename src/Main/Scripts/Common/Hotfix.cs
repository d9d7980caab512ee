using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 热更新: asks the resource server whether this client must be updated from the store (a newer minimum version)
/// or has resource packages to download; downloads and unpacks them into downloadedPath, where the game reads
/// its data files before falling back to those in Resources.
/// </summary>
public static class Hotfix
{
    private const string RESOURCE_FOLDER = "hotfix";
    private const string DATA_FOLDER = "data";
    private const string ASSET_BUNDLE_FOLDER = "AssetBundles";
    private const string PREFS_KEY_PACKAGE_VERSION = "PREFS_KEY_HOTFIX_PACKAGE_{0}";
    private const int CHECK_TIMEOUT = 15;
    // Packages above this size ask before downloading on a metered network.
    private const long DOWNLOAD_SIZE_LIMIT = 50L * 1024 * 1024;

    /// <summary>
    /// The reply of the resource server: the store version and the resource packages of this channel.
    /// </summary>
    private class CheckResult
    {
        public Version version { get; set; }
        public List<ResourcePackage> packages { get; set; }
    }

    /// <summary>
    /// True while packages are being downloaded.
    /// </summary>
    public static bool Upgradeing { get; private set; }

    /// <summary>
    /// The folder the resource packages are unpacked into.
    /// </summary>
    public static string downloadedPath
    {
        get { return EnsureFolder(Path.Combine(Application.persistentDataPath, RESOURCE_FOLDER)); }
    }

    /// <summary>
    /// The data files of the packages (config database, texts) under downloadedPath.
    /// </summary>
    public static string downloadedDataPath
    {
        get { return EnsureFolder(Path.Combine(downloadedPath, DATA_FOLDER)); }
    }

    /// <summary>
    /// Asks the resource server what to update; the callback gets the store version when this client is below
    /// its minimum (else null) and the packages not yet installed (empty when the server has none or does not answer).
    /// </summary>
    public static void Check(Action<Tuple<Version, List<ResourcePackage>>> callback)
    {
        var dic = new Dictionary<string, string>();
        dic["cmd"] = "checkResource";
        dic["channel"] = GameConfig.Channel.name;
        dic["version"] = GameConfig.Channel.version;
        dic["language"] = APIGame.languageManager.language;
        Log.Debug("Hotfix check:", GameConfig.Channel.resourceServer);
        APIGame.httpManager.POST(GameConfig.Channel.resourceServer, dic,
            delegate(ResponseResult result)
            {
                CheckResult checkResult = null;
                if (result.ok)
                {
                    try
                    {
                        checkResult = JSON.Decode<CheckResult>(result.dataAsText);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Hotfix check exception:", ex);
                    }
                }
                else
                {
                    Log.Warn("Hotfix check failed:", result.statusCode, result.errorMessage);
                }

                Version version = null;
                var packages = new List<ResourcePackage>();
                if (checkResult != null)
                {
                    if (checkResult.version != null && CompareVersion(GameConfig.Channel.version, checkResult.version.minVersion) < 0)
                    {
                        version = checkResult.version;
                    }
                    if (checkResult.packages != null)
                    {
                        foreach (var pkg in checkResult.packages)
                        {
                            if (IsWanted(pkg))
                            {
                                packages.Add(pkg);
                            }
                        }
                    }
                }
                Log.Debug("Hotfix check over:", version == null ? "<NULL>" : version.minVersion, packages.Count);
                callback(Tuple.Create(version, packages));
            }, CHECK_TIMEOUT);
    }

    /// <summary>
    /// This client is below the store's minimum version: the player must update it from the store.
    /// </summary>
    public static void AlertHotfix(Version version)
    {
        var key = string.IsNullOrEmpty(GameConfig.Channel.newVersionAlertKey) ? "FOUND_NEW_VERSION" : GameConfig.Channel.newVersionAlertKey;
        var content = TipContent.CreateAlertTip(APIGame.LOC_TEXT(key, version.currentVersion), APIGame.LOC_TEXT("BUTTON_010"));
        SmallWindowView.Show(content, diag =>
        {
            if (!string.IsNullOrEmpty(version.downloadUrl))
            {
                Application.OpenURL(version.downloadUrl);
            }
            AlertHotfix(version);
        });
    }

    /// <summary>
    /// What downloading the packages means: too big for a metered network, more than the free storage, and the
    /// packages applied without a restart (the prefabs already loaded must then be dropped).
    /// </summary>
    public static void FixedStatus(List<ResourcePackage> resPkgs, out bool sizeExceedLimit, out bool storageLackSpace, out List<string> manualResPkgs)
    {
        long totalSize = 0;
        manualResPkgs = new List<string>();
        foreach (var pkg in resPkgs)
        {
            totalSize += pkg.fileSize;
            if (!pkg.restart)
            {
                manualResPkgs.Add(pkg.pack);
            }
        }
        sizeExceedLimit = totalSize > DOWNLOAD_SIZE_LIMIT;
        storageLackSpace = false;
        try
        {
            var drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(downloadedPath)));
            storageLackSpace = drive.AvailableFreeSpace < totalSize * 2;
        }
        catch (Exception ex)
        {
            Log.Warn("Hotfix free space unknown:", ex.Message);
        }
    }

    /// <summary>
    /// Downloads and unpacks the packages one after the other. progress(total, index, progress of that package);
    /// completed(a package asks for a restart, data files changed, the asset bundles that changed).
    /// </summary>
    public static void DownloadResourcePackages(List<ResourcePackage> resPkgs, Action<int, int, float> progress, Action<bool, bool, IList<string>> completed)
    {
        if (resPkgs == null || resPkgs.Count == 0)
        {
            completed(false, false, new List<string>());
            return;
        }
        Upgradeing = true;
        var before = Snapshot();
        var restartRequired = false;
        foreach (var pkg in resPkgs)
        {
            restartRequired |= pkg.restart;
        }
        var downloadManager = new DownloadManager();
        downloadManager.SetDownloadDirectory(downloadedPath);
        downloadManager.downloadProgress = (total, index, singleProgress, finished) =>
        {
            progress(total, index, singleProgress);
            if (!finished)
            {
                return;
            }
            var pkg = resPkgs[index];
            PlayerPrefs.SetString(string.Format(PREFS_KEY_PACKAGE_VERSION, pkg.pack), pkg.version);
            PlayerPrefs.Save();
            if (index == total - 1)
            {
                Upgradeing = false;
                var reloadDataRequired = false;
                var abNames = new List<string>();
                foreach (var file in ChangedFiles(before))
                {
                    var relative = file.Substring(downloadedPath.Length).TrimStart('/', '\\').Replace('\\', '/');
                    if (relative.StartsWith(DATA_FOLDER + "/", StringComparison.OrdinalIgnoreCase))
                    {
                        reloadDataRequired = true;
                    }
                    else if (relative.StartsWith(ASSET_BUNDLE_FOLDER + "/", StringComparison.OrdinalIgnoreCase))
                    {
                        abNames.Add(relative.Substring(ASSET_BUNDLE_FOLDER.Length + 1));
                    }
                }
                completed(restartRequired, reloadDataRequired, abNames);
            }
        };
        downloadManager.StartDownload(resPkgs);
    }

    /// <summary>
    /// Drops the changed asset bundles and the prefabs made from them, loads the bundles again, then calls back.
    /// </summary>
    public static void ReloadAssetBundles(IList<string> abNames, Action callback)
    {
        gameObjectFactory.GameObjectFactory.Instance.Dispose(false);
        foreach (var abName in abNames)
        {
            AssetBundleManager.Instance.Unload(abName);
            AssetBundleManager.Instance.Load(abName);
        }
        callback();
    }

    /// <summary>
    /// The text of a data file: the downloaded one, else the one in Resources/data; the file in the language's
    /// folder ("en-US/base_local.csv") before the common one ("base_local.csv"). Null when there is none.
    /// </summary>
    public static string ReadTextFromDataPath(string fileName, string language)
    {
        var names = new List<string>();
        if (!string.IsNullOrEmpty(language))
        {
            names.Add(language + "/" + fileName);
        }
        names.Add(fileName);
        foreach (var name in names)
        {
            var path = Path.Combine(downloadedDataPath, name);
            if (File.Exists(path))
            {
                return File.ReadAllText(path);
            }
            var resourcePath = DATA_FOLDER + "/" + Path.ChangeExtension(name, null);
            var textAsset = Resources.Load<TextAsset>(resourcePath);
            if (textAsset != null && !string.IsNullOrEmpty(textAsset.text))
            {
                return textAsset.text;
            }
        }
        return null;
    }

    // A package of this channel and language whose version is not the one installed.
    private static bool IsWanted(ResourcePackage pkg)
    {
        if (!string.IsNullOrEmpty(pkg.channel) && pkg.channel != GameConfig.Channel.name)
        {
            return false;
        }
        if (!string.IsNullOrEmpty(pkg.language) && pkg.language != APIGame.languageManager.language)
        {
            return false;
        }
        var installed = PlayerPrefs.GetString(string.Format(PREFS_KEY_PACKAGE_VERSION, pkg.pack), string.Empty);
        return installed != pkg.version;
    }

    // "1.14.4" against "1.15": by number, part by part; a missing part counts as 0.
    private static int CompareVersion(string a, string b)
    {
        var pa = (a ?? string.Empty).Split('.');
        var pb = (b ?? string.Empty).Split('.');
        for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
        {
            int va, vb;
            int.TryParse(i < pa.Length ? pa[i] : "0", out va);
            int.TryParse(i < pb.Length ? pb[i] : "0", out vb);
            if (va != vb)
            {
                return va.CompareTo(vb);
            }
        }
        return 0;
    }

    private static Dictionary<string, DateTime> Snapshot()
    {
        var files = new Dictionary<string, DateTime>();
        foreach (var file in Directory.GetFiles(downloadedPath, "*", SearchOption.AllDirectories))
        {
            files[file] = File.GetLastWriteTimeUtc(file);
        }
        return files;
    }

    private static List<string> ChangedFiles(Dictionary<string, DateTime> before)
    {
        var changed = new List<string>();
        foreach (var pair in Snapshot())
        {
            DateTime time;
            if (!before.TryGetValue(pair.Key, out time) || time != pair.Value)
            {
                changed.Add(pair.Key);
            }
        }
        return changed;
    }

    private static string EnsureFolder(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        return path;
    }
}
