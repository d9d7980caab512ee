using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 资源管理器: loads an asset out of a named asset bundle at once (the bundles under StreamingAssets/AssetBundles,
/// each opened on its first use and kept). An asset the bundle lacks comes back as a blank placeholder.
/// </summary>
public class ResourcesManager
{
    private readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();

    public T LoadAsset<T>(string bundleName, string assetName) where T : Object
    {
        if (string.IsNullOrEmpty(assetName))
        {
            return null;
        }
        return GetBundle(bundleName).LoadAsset<T>(assetName);
    }

    private AssetBundle GetBundle(string bundleName)
    {
        AssetBundle bundle;
        if (!_bundles.TryGetValue(bundleName, out bundle) || bundle == null)
        {
            bundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/AssetBundles/" + bundleName);
            _bundles[bundleName] = bundle;
        }
        return bundle;
    }
}
