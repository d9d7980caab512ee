// Stand-in for materialFactory: loads materials by name through Resources (missing ones are blank placeholders) and caches them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace materialFactory
{
    public class MaterialFactory
    {
        private static MaterialFactory _instance;

        public static MaterialFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MaterialFactory();
                }
                return _instance;
            }
        }

        private readonly Dictionary<string, Material> _materials = new Dictionary<string, Material>();

        // The named material (shared, cached); the callback, if any, gets it at once.
        public Material GetMaterial(string name, Action<Material> callBack = null)
        {
            Material material;
            if (!_materials.TryGetValue(name, out material) || material == null)
            {
                material = Resources.Load<Material>(name);
                _materials[name] = material;
            }
            if (callBack != null)
            {
                callBack(material);
            }
            return material;
        }
    }
}
