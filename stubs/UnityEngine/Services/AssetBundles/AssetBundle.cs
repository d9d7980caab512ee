// Stand-in for UnityEngine: AssetBundle, a bundle read from a folder (or a zip of one) whose files are its assets; absent assets load as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        // One asset of the bundle: its path inside the bundle (lower case, '/'-separated) and how to read its bytes.
        private sealed class Entry
        {
            public string Path;
            public Func<byte[]> Read;
        }

        private readonly List<Entry> m_Entries = new List<Entry>();
        private readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>(StringComparer.Ordinal);

        private AssetBundle(string bundleName)
        {
            name = bundleName;
        }

        // The bundle at a path: the path is the bundle's folder, or a file beside a folder of the same name without
        // its extension. A path with no folder (a real engine bundle file, or nothing at all) gives an empty bundle,
        // so every asset asked of it is a blank placeholder.
        public static AssetBundle LoadFromFile(string path)
        {
            string folder = FindFolder(path);
            AssetBundle bundle = new AssetBundle(System.IO.Path.GetFileName(path.TrimEnd('/', '\\')));
            if (folder != null)
            {
                bundle.AddFolder(folder);
            }
            else if (!File.Exists(path))
            {
                Debug.LogWarning("AssetBundle: no bundle at " + path + "; its assets load as blank placeholders.");
            }
            return bundle;
        }

        // The same load, finished on the next frame.
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest(path);
        }

        private static string FindFolder(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            if (Directory.Exists(path))
            {
                return path;
            }
            string withoutExtension = System.IO.Path.ChangeExtension(path, null);
            if (File.Exists(path) && !string.IsNullOrEmpty(withoutExtension) && withoutExtension != path && Directory.Exists(withoutExtension))
            {
                return withoutExtension;
            }
            return null;
        }

        private void AddFolder(string folder)
        {
            string root = System.IO.Path.GetFullPath(folder);
            List<string> files = new List<string>(Directory.GetFiles(root, "*", SearchOption.AllDirectories));
            files.Sort(StringComparer.Ordinal);
            foreach (string file in files)
            {
                string full = file;
                string relative = System.IO.Path.GetRelativePath(root, file).Replace('\\', '/').ToLowerInvariant();
                m_Entries.Add(new Entry { Path = relative, Read = () => File.ReadAllBytes(full) });
            }
        }

        // A bundle from bytes: a zip archive whose entries are the assets; other bytes give an empty bundle.
        internal static AssetBundle FromBytes(byte[] bytes, string bundleName)
        {
            AssetBundle bundle = new AssetBundle(bundleName);
            if (bytes == null || bytes.Length < 4 || bytes[0] != 'P' || bytes[1] != 'K')
            {
                return bundle;
            }
            try
            {
                using (ZipArchive archive = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
                {
                    List<ZipArchiveEntry> entries = new List<ZipArchiveEntry>(archive.Entries);
                    entries.Sort((a, b) => string.CompareOrdinal(a.FullName, b.FullName));
                    foreach (ZipArchiveEntry entry in entries)
                    {
                        if (entry.FullName.EndsWith("/", StringComparison.Ordinal))
                        {
                            continue;
                        }
                        byte[] content;
                        using (Stream stream = entry.Open())
                        using (MemoryStream copy = new MemoryStream())
                        {
                            stream.CopyTo(copy);
                            content = copy.ToArray();
                        }
                        bundle.m_Entries.Add(new Entry { Path = entry.FullName.Replace('\\', '/').ToLowerInvariant(), Read = () => content });
                    }
                }
            }
            catch (InvalidDataException e)
            {
                Debug.LogWarning("AssetBundle: " + bundleName + " is not a readable zip (" + e.Message + "); it is empty.");
            }
            return bundle;
        }

        public string[] GetAllAssetNames()
        {
            string[] names = new string[m_Entries.Count];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = m_Entries[i].Path;
            }
            return names;
        }

        // Frees the bundle's files; with true, the assets loaded from it are destroyed too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in m_Loaded.Values)
                {
                    Destroy(asset);
                }
            }
            m_Loaded.Clear();
            m_Entries.Clear();
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        // The asset of that name and type, made once and then shared. The name matches an asset's path in the bundle,
        // with or without its extension, or its file name with or without its extension (case ignored).
        internal Object LoadAsset(string assetName, Type type)
        {
            if (assetName == null)
            {
                throw new ArgumentNullException("name");
            }
            string key = assetName.ToLowerInvariant() + "|" + type.FullName;
            Object asset;
            if (m_Loaded.TryGetValue(key, out asset) && asset != null)
            {
                return asset;
            }
            Entry entry = Find(assetName);
            asset = BundleAssets.Create(type, entry == null ? null : entry.Read(), LastSegment(assetName));
            m_Loaded[key] = asset;
            return asset;
        }

        private Entry Find(string assetName)
        {
            string wanted = assetName.Replace('\\', '/').ToLowerInvariant();
            foreach (Entry entry in m_Entries)
            {
                if (entry.Path == wanted || StripExtension(entry.Path) == wanted)
                {
                    return entry;
                }
            }
            foreach (Entry entry in m_Entries)
            {
                string file = LastSegment(entry.Path);
                if (file == wanted || StripExtension(file) == wanted)
                {
                    return entry;
                }
            }
            return null;
        }

        private static string LastSegment(string path)
        {
            int slash = path.LastIndexOfAny(new[] { '/', '\\' });
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        private static string StripExtension(string path)
        {
            int dot = path.LastIndexOf('.');
            int slash = path.LastIndexOf('/');
            return dot > slash ? path.Substring(0, dot) : path;
        }
    }
}
