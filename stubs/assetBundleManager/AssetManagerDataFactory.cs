// Stand-in for assetBundleManager: turns an asset bundle's asset path into the asset's name.
using System.IO;

namespace assetBundleManager
{
    public static class AssetManagerDataFactory
    {
        // "assets/res/panel/ui_pointer.prefab" -> "ui_pointer".
        public static string GetAssetNameByPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            return Path.GetFileNameWithoutExtension(path.Replace('\\', '/'));
        }
    }
}
