// Stand-in for textureFactory: loads textures and sprites by name through Resources (missing ones are blank placeholders) and caches them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace textureFactory
{
    public class TextureFactory
    {
        private static TextureFactory _instance;

        public static TextureFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TextureFactory();
                }
                return _instance;
            }
        }

        private sealed class Entry
        {
            public UnityEngine.Object asset;
            public bool doNotDispose;
        }

        private readonly Dictionary<string, Entry> _assets = new Dictionary<string, Entry>();

        // Loads the named asset of type T (cached) and hands it to the callback at once; doNotDispose keeps it through Dispose(false).
        public void GetTexture<T>(string name, Action<T> callBack, bool doNotDispose = false) where T : UnityEngine.Object
        {
            string key = typeof(T).FullName + ":" + name;
            Entry entry;
            if (!_assets.TryGetValue(key, out entry) || entry.asset == null)
            {
                entry = new Entry { asset = Resources.Load<T>(name) };
                _assets[key] = entry;
            }
            entry.doNotDispose |= doNotDispose;
            if (callBack != null)
            {
                callBack(entry.asset as T);
            }
        }

        // Drops the cached assets: all of them when force is set, else those not kept.
        public void Dispose(bool force)
        {
            List<string> keys = new List<string>(_assets.Keys);
            foreach (string key in keys)
            {
                if (force || !_assets[key].doNotDispose)
                {
                    _assets.Remove(key);
                }
            }
        }
    }
}
