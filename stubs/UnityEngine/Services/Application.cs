// Stand-in for UnityEngine: Application, the player's paths (under a temporary folder or UNITY_DATA_PATH) and facts; OpenURL only records.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static readonly object Sync = new object();
        private static readonly List<string> s_OpenedUrls = new List<string>();
        private static string s_Root;

        // The folder every path lives under: UNITY_DATA_PATH when set, else a fresh temporary folder for this process.
        private static string Root
        {
            get
            {
                lock (Sync)
                {
                    if (s_Root == null)
                    {
                        string configured = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                        if (!string.IsNullOrEmpty(configured))
                        {
                            s_Root = Path.GetFullPath(configured);
                            Directory.CreateDirectory(s_Root);
                        }
                        else
                        {
                            s_Root = Directory.CreateTempSubdirectory("unity-standin-").FullName;
                        }
                    }
                    return s_Root;
                }
            }
        }

        private static string Folder(params string[] parts)
        {
            string path = Root;
            foreach (string part in parts)
            {
                path = Path.Combine(path, part);
            }
            Directory.CreateDirectory(path);
            return path.Replace('\\', '/');
        }

        public static string dataPath { get { return Folder("Data"); } }
        public static string streamingAssetsPath { get { return Folder("Data", "StreamingAssets"); } }
        public static string persistentDataPath { get { return Folder("Persistent"); } }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static string identifier { get { return "com.standin.cardgame"; } }

        // The URLs the game asked to open, in order (a stand-in-only view for the tests).
        public static IList<string> OpenedUrls
        {
            get
            {
                lock (Sync)
                {
                    return s_OpenedUrls.ToArray();
                }
            }
        }

        public static void OpenURL(string url)
        {
            lock (Sync)
            {
                s_OpenedUrls.Add(url);
            }
            Debug.Log("Application.OpenURL: " + url);
        }
    }
}
