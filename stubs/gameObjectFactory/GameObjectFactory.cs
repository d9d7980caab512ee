// Stand-in for gameObjectFactory: loads prefabs by name through Resources (missing ones are blank placeholders), caches them and hands out instances.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace gameObjectFactory
{
    public class GameObjectFactory
    {
        private static GameObjectFactory _instance;

        public static GameObjectFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObjectFactory();
                }
                return _instance;
            }
        }

        private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        private readonly HashSet<string> _held = new HashSet<string>();

        // A new instance of the named prefab; the callback, if any, gets it at once.
        public GameObject GetGameObject(string name, Action<GameObject> callBack = null)
        {
            GameObject go = UnityEngine.Object.Instantiate(GetPrefab(name));
            if (callBack != null)
            {
                callBack(go);
            }
            return go;
        }

        // Loads the named prefab into the cache; the callback is called once it is there (at once).
        public void PreloadGameObject(string name, Action callBack)
        {
            GetPrefab(name);
            if (callBack != null)
            {
                callBack();
            }
        }

        // Keeps the named prefab in the cache through Dispose(false).
        public void Hold(string name)
        {
            _held.Add(name);
        }

        // Drops the cached prefabs: all of them when force is set, else those not held.
        public void Dispose(bool force)
        {
            if (force)
            {
                _prefabs.Clear();
                _held.Clear();
                return;
            }
            List<string> names = new List<string>(_prefabs.Keys);
            foreach (string name in names)
            {
                if (!_held.Contains(name))
                {
                    _prefabs.Remove(name);
                }
            }
        }

        private GameObject GetPrefab(string name)
        {
            GameObject prefab;
            if (!_prefabs.TryGetValue(name, out prefab) || prefab == null)
            {
                prefab = Resources.Load<GameObject>(name);
                _prefabs[name] = prefab;
            }
            return prefab;
        }
    }
}
