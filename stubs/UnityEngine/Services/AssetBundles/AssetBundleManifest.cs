// Stand-in for UnityEngine: AssetBundleManifest, bundle names and their direct dependencies read from a JSON asset {"bundle": ["dependency", ...]}.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class AssetBundleManifest : Object
    {
        private readonly Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>(StringComparer.Ordinal);
        private readonly List<string> m_Order = new List<string>();

        internal AssetBundleManifest()
        {
        }

        // A manifest from the JSON text of the asset; blank (no bundles) when the text is empty.
        internal static AssetBundleManifest Parse(string json)
        {
            AssetBundleManifest manifest = new AssetBundleManifest();
            manifest.name = "AssetBundleManifest";
            if (string.IsNullOrWhiteSpace(json))
            {
                return manifest;
            }
            Dictionary<string, string[]> entries = JsonConvert.DeserializeObject<Dictionary<string, string[]>>(json);
            if (entries == null)
            {
                return manifest;
            }
            foreach (KeyValuePair<string, string[]> entry in entries)
            {
                manifest.m_Order.Add(entry.Key);
                manifest.m_Dependencies[entry.Key] = entry.Value ?? new string[0];
            }
            return manifest;
        }

        // Bundles named "name.variant".
        public string[] GetAllAssetBundlesWithVariant()
        {
            List<string> result = new List<string>();
            foreach (string bundle in m_Order)
            {
                if (bundle.IndexOf('.') >= 0)
                {
                    result.Add(bundle);
                }
            }
            return result.ToArray();
        }

        // Every bundle the given one needs, directly or through others, each once, nearest first.
        public string[] GetAllDependencies(string assetBundleName)
        {
            List<string> result = new List<string>();
            HashSet<string> seen = new HashSet<string>(StringComparer.Ordinal);
            seen.Add(assetBundleName);
            Queue<string> pending = new Queue<string>();
            pending.Enqueue(assetBundleName);
            while (pending.Count > 0)
            {
                string[] direct;
                if (!m_Dependencies.TryGetValue(pending.Dequeue(), out direct))
                {
                    continue;
                }
                foreach (string dependency in direct)
                {
                    if (seen.Add(dependency))
                    {
                        result.Add(dependency);
                        pending.Enqueue(dependency);
                    }
                }
            }
            return result.ToArray();
        }
    }
}
