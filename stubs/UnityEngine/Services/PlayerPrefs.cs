// Stand-in for UnityEngine: PlayerPrefs, typed keys in memory, read lazily from and written on Save to PlayerPrefs.json in persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Values live in memory and in a JSON file under persistentDataPath, whereas Unity keeps them
    /// in a platform store such as the registry or a plist.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static readonly object Sync = new object();
        private static Dictionary<string, int> s_Ints;
        private static Dictionary<string, string> s_Strings;

        // The file layout: one section per value type.
        private sealed class Stored
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        private static void EnsureLoaded()
        {
            if (s_Ints != null)
            {
                return;
            }
            Stored stored = null;
            string path = FilePath;
            if (File.Exists(path))
            {
                try
                {
                    stored = JsonConvert.DeserializeObject<Stored>(File.ReadAllText(path));
                }
                catch (JsonException e)
                {
                    Debug.LogWarning("PlayerPrefs: ignoring unreadable " + path + ": " + e.Message);
                }
            }
            if (stored == null)
            {
                stored = new Stored();
            }
            s_Ints = stored.ints ?? new Dictionary<string, int>();
            s_Strings = stored.strings ?? new Dictionary<string, string>();
        }

        // A key holds one value type: setting it under another type replaces the old one.
        private static void Forget(string key)
        {
            s_Ints.Remove(key);
            s_Strings.Remove(key);
        }

        public static void SetString(string key, string value)
        {
            lock (Sync)
            {
                EnsureLoaded();
                Forget(key);
                s_Strings[key] = value ?? string.Empty;
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (Sync)
            {
                EnsureLoaded();
                string value;
                return s_Strings.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (Sync)
            {
                EnsureLoaded();
                Forget(key);
                s_Ints[key] = value;
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (Sync)
            {
                EnsureLoaded();
                int value;
                return s_Ints.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static bool HasKey(string key)
        {
            lock (Sync)
            {
                EnsureLoaded();
                return s_Ints.ContainsKey(key) || s_Strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (Sync)
            {
                EnsureLoaded();
                Forget(key);
            }
        }

        /// <summary>
        /// Only this call writes the file in this stub, so changes not saved are lost at exit;
        /// Unity also writes the values to disk when the application quits.
        /// </summary>
        public static void Save()
        {
            lock (Sync)
            {
                EnsureLoaded();
                Stored stored = new Stored();
                stored.ints = new Dictionary<string, int>(s_Ints);
                stored.strings = new Dictionary<string, string>(s_Strings);
                string path = FilePath;
                string temp = path + ".tmp";
                File.WriteAllText(temp, JsonConvert.SerializeObject(stored, Formatting.Indented));
                File.Move(temp, path, true);
            }
        }
    }
}
