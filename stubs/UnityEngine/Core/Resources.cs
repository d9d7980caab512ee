// Stand-in for UnityEngine: Resources (files of the project's Resources/ folder, blank placeholders for the rest) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        private static string s_Root;

        // UNITY_RESOURCES if set, else Resources/ beside the first Game.csproj above the program.
        internal static string RootFolder
        {
            get
            {
                if (s_Root != null)
                {
                    return s_Root;
                }
                string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
                if (!string.IsNullOrEmpty(env))
                {
                    s_Root = env;
                    return s_Root;
                }
                DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null)
                {
                    if (File.Exists(Path.Combine(dir.FullName, "Game.csproj")))
                    {
                        s_Root = Path.Combine(dir.FullName, "Resources");
                        return s_Root;
                    }
                    dir = dir.Parent;
                }
                s_Root = Path.Combine(AppContext.BaseDirectory, "Resources");
                return s_Root;
            }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // A file Resources/<path>.<ext> loads as a TextAsset (when a TextAsset or any Object is asked);
        // a missing TextAsset is null (its data is really absent); anything else missing loads as a blank
        // placeholder of the asked type. The same path and type give the same object until unloaded.
        internal static Object Load(string path, Type type)
        {
            if (path == null || type == null)
            {
                return null;
            }
            string key = type.FullName + "|" + path;
            Object found;
            if (s_Loaded.TryGetValue(key, out found) && Object.IsAlive(found))
            {
                return found;
            }
            Object result = null;
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = FindFile(path);
                if (file != null)
                {
                    // A .sql file is run into database bytes here. Unity itself runs no script
                    // when it loads a TextAsset.
                    byte[] bytes = file.EndsWith(".sql", StringComparison.OrdinalIgnoreCase) ? BuildDatabase(file) : File.ReadAllBytes(file);
                    result = new TextAsset(bytes, Path.GetFileNameWithoutExtension(file));
                }
            }
            // A missing asset of any type but TextAsset becomes a blank placeholder here. Unity's
            // Resources.Load gives null for any asset it cannot find, so only a missing TextAsset
            // matches Unity's result.
            if (result == null && type != typeof(TextAsset))
            {
                result = Placeholders.CreateBlankAsset(type, LastSegment(path));
            }
            if (result != null)
            {
                s_Loaded[key] = result;
            }
            return result;
        }

        // A .sql file (the text source of a data file, used where no .bytes file of that name is) loads as the
        // SQLite database its script builds: the script runs on a new temporary database file, whose bytes are the asset.
        private static byte[] BuildDatabase(string sqlFile)
        {
            string script = File.ReadAllText(sqlFile, Encoding.UTF8);
            string dbFile = Path.Combine(Path.GetTempPath(), "resources-" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                using (SQLite.SQLiteConnection connection = new SQLite.SQLiteConnection(dbFile))
                {
                    string error;
                    int code = SQLitePCL.raw.sqlite3_exec(connection.Handle, "BEGIN;\n" + script + "\nCOMMIT;", out error);
                    if (code != SQLitePCL.raw.SQLITE_OK)
                    {
                        throw new InvalidDataException("Building the database from " + sqlFile + " failed: " + error);
                    }
                }
                return File.ReadAllBytes(dbFile);
            }
            finally
            {
                File.Delete(dbFile);
                File.Delete(dbFile + "-journal");
            }
        }

        // Resources/<path>.<ext> (or the exact file); names match regardless of case, an exact match first.
        private static string FindFile(string path)
        {
            string[] segs = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segs.Length == 0)
            {
                return null;
            }
            string dir = RootFolder;
            for (int i = 0; i < segs.Length - 1; i++)
            {
                if (!Directory.Exists(dir))
                {
                    return null;
                }
                string next = Path.Combine(dir, segs[i]);
                if (!Directory.Exists(next))
                {
                    next = null;
                    foreach (string d in Directory.GetDirectories(dir))
                    {
                        if (string.Equals(Path.GetFileName(d), segs[i], StringComparison.OrdinalIgnoreCase))
                        {
                            next = d;
                            break;
                        }
                    }
                    if (next == null)
                    {
                        return null;
                    }
                }
                dir = next;
            }
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string stem = segs[segs.Length - 1];
            List<string> exact = new List<string>();
            List<string> loose = new List<string>();
            foreach (string f in Directory.GetFiles(dir))
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string fileName = Path.GetFileName(f);
                string fileStem = Path.GetFileNameWithoutExtension(f);
                if (fileName == stem || fileStem == stem)
                {
                    exact.Add(f);
                }
                else if (string.Equals(fileName, stem, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(fileStem, stem, StringComparison.OrdinalIgnoreCase))
                {
                    loose.Add(f);
                }
            }
            List<string> pick = exact.Count > 0 ? exact : loose;
            if (pick.Count == 0)
            {
                return null;
            }
            pick.Sort(StringComparer.Ordinal);
            return pick[0];
        }

        private static string LastSegment(string path)
        {
            string p = path.Replace('\\', '/').TrimEnd('/');
            int i = p.LastIndexOf('/');
            return i < 0 ? p : p.Substring(i + 1);
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (ReferenceEquals(assetToUnload, null))
            {
                return;
            }
            // Only the cache entries are dropped, so the next Load of that path and type builds a
            // new object. Unity instead frees the asset's loaded data.
            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, Object> kv in s_Loaded)
            {
                if (ReferenceEquals(kv.Value, assetToUnload))
                {
                    keys.Add(kv.Key);
                }
            }
            foreach (string k in keys)
            {
                s_Loaded.Remove(k);
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Frees nothing and is already done when returned, unlike Unity, which unloads
            // unreferenced assets over later frames.
            AsyncOperation op = new AsyncOperation();
            op.SetDone();
            return op;
        }

        internal static void ClearCache()
        {
            s_Loaded.Clear();
            s_Root = null;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;
        private string m_Text;

        internal TextAsset(byte[] bytes, string assetName)
        {
            m_Bytes = bytes ?? new byte[0];
            name = assetName;
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        public string text
        {
            get
            {
                if (m_Text == null)
                {
                    using (StreamReader reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
                    {
                        m_Text = reader.ReadToEnd();
                    }
                }
                return m_Text;
            }
        }
    }

    /// <summary>
    /// Empty in this stub: there is no CreateInstance, which Unity's ScriptableObject offers.
    /// </summary>
    public class ScriptableObject : Object
    {
    }
}
