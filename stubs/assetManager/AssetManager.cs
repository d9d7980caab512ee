// Stand-in for assetManager: loads assets of any type by name through Resources (missing ones are blank placeholders) and caches them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace assetManager
{
    public class AssetManager
    {
        private static AssetManager _instance;

        public static AssetManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AssetManager();
                }
                return _instance;
            }
        }

        private readonly Dictionary<string, UnityEngine.Object> _assets = new Dictionary<string, UnityEngine.Object>();

        // Loads the named asset of type T (cached) and hands it to the callback at once.
        public void GetAsset<T>(string name, Action<T> callBack) where T : UnityEngine.Object
        {
            string key = typeof(T).FullName + ":" + name;
            UnityEngine.Object asset;
            if (!_assets.TryGetValue(key, out asset) || asset == null)
            {
                asset = Resources.Load<T>(name);
                _assets[key] = asset;
            }
            if (callBack != null)
            {
                callBack(asset as T);
            }
        }
    }
}
