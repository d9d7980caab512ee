// Stand-in for UnityEngine: turns a bundle file's bytes into an asset of the asked type (manifest, text) or a blank placeholder.
using System;
using System.Text;

namespace UnityEngine
{
    internal static class BundleAssets
    {
        // bytes is null when the bundle has no such asset. Only text and manifests can be read from files here;
        // any other type (prefab, sprite, texture …) is the blank placeholder the core gives for absent art.
        public static Object Create(Type type, byte[] bytes, string assetName)
        {
            if (type == typeof(AssetBundleManifest))
            {
                return AssetBundleManifest.Parse(bytes == null ? null : Encoding.UTF8.GetString(bytes));
            }
            if (bytes != null && type.IsAssignableFrom(typeof(TextAsset)) && type != typeof(Object))
            {
                return new TextAsset(bytes, StripExtension(assetName));
            }
            return Engine.CreatePlaceholder(type, StripExtension(assetName));
        }

        private static string StripExtension(string name)
        {
            int dot = name.LastIndexOf('.');
            return dot > 0 ? name.Substring(0, dot) : name;
        }
    }
}
