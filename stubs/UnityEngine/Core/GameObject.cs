// Stand-in for UnityEngine: GameObject, a named node of the scene holding components, active or not.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        // A prefab loaded as an asset (Resources, AssetBundle): out of the scene, its scripts do not run.
        internal bool m_IsAsset;
        // A blank placeholder prefab (see Placeholders).
        internal bool m_Placeholder;
        internal int m_PlaceholderDepth;
        // A placeholder made for a serialized field, and the root of a copy of a blank item of the scene (see
        // Placeholders.FillChildren).
        internal bool m_FieldNode;
        internal bool m_ItemCopy;
        private string m_Tag = "Untagged";
        private int m_Layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            Setup(name, false);
        }

        public GameObject(string name, params Type[] components)
        {
            bool rect = false;
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (t == typeof(RectTransform))
                    {
                        rect = true;
                    }
                }
            }
            Setup(name, rect);
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (t != null && !typeof(Transform).IsAssignableFrom(t))
                    {
                        AddComponentInternal(t);
                    }
                }
            }
        }

        internal GameObject(string name, bool rect)
        {
            Setup(name, rect);
        }

        private void Setup(string goName, bool rect)
        {
            this.name = goName;
            Transform tr = rect ? new RectTransform() : new Transform();
            tr.m_GameObject = this;
            m_Transform = tr;
            m_Components.Add(tr);
            Lifecycle.RegisterGameObject(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return ActiveChain && InScene; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is kept as the tag and null becomes "Untagged"; Unity accepts only tags
            // defined in the project and raises an error for any other.
            set { m_Tag = value ?? "Untagged"; }
        }

        public int layer
        {
            get { return m_Layer; }
            // Any int is kept, where Unity accepts only layers 0 to 31 and logs an error for
            // others.
            set { m_Layer = value; }
        }

        // Active itself and every ancestor active (whether in the scene or in a prefab asset).
        internal bool ActiveChain
        {
            get
            {
                Transform t = m_Transform;
                while (t != null)
                {
                    GameObject g = t.m_GameObject;
                    if (g == null || !g.m_ActiveSelf)
                    {
                        return false;
                    }
                    t = t.m_Parent;
                }
                return true;
            }
        }

        internal GameObject RootObject
        {
            get
            {
                Transform t = m_Transform;
                while (t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t.m_GameObject;
            }
        }

        internal bool InScene
        {
            get { return !m_Destroyed && !RootObject.m_IsAsset; }
        }

        // Scripts run on this object: active in the scene.
        internal bool IsLive
        {
            get { return !m_Destroyed && ActiveChain && InScene; }
        }

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            Lifecycle.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponentInternal(typeof(T));
        }

        internal Component AddComponentInternal(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface
                || type.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent: " + (type == null ? "null" : type.FullName) + " is not a concrete component type.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    Transform.UpgradeToRect(this);
                    return m_Transform;
                }
                Debug.LogError("AddComponent: " + name + " already has a " + m_Transform.GetType().Name + ".");
                return null;
            }
            // A UI graphic lays itself out in a RectTransform: adding one gives the object one.
            if (typeof(UI.Graphic).IsAssignableFrom(type) && !(m_Transform is RectTransform))
            {
                Transform.UpgradeToRect(this);
            }
            Component c = (Component)Cloner.CreateBlank(type);
            c.m_GameObject = this;
            m_Components.Add(c);
            // Scripts wake once the fields are filled (this one first, then those made for its fields).
            Lifecycle.Suspend();
            try
            {
                Lifecycle.OnComponentAdded(c);
                if (m_Placeholder)
                {
                    Placeholders.FillFields(c);
                }
            }
            finally
            {
                Lifecycle.Resume();
            }
            return c;
        }

        internal Component FindComponent(Type type)
        {
            for (int i = 0; i < m_Components.Count; i++)
            {
                Component c = m_Components[i];
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        // GetComponent as Unity does it, plus the placeholder rule: a blank one is added when missing.
        internal Component GetOrAddForPlaceholder(Type type)
        {
            Component c = FindComponent(type);
            if (c == null && m_Placeholder && !m_Destroyed && Placeholders.CanAdd(type))
            {
                c = AddComponentInternal(Placeholders.BlankType(type));
            }
            return c;
        }

        // What the game asks of a placeholder is filled afresh, however deep it lies: the fields of a component
        // reached at the depth limit are filled when the game code asks for it.
        internal Component GetOrAddOnDemand(Type type)
        {
            if (m_Placeholder && !m_Destroyed)
            {
                Component existing = FindComponent(type);
                if (existing == null || !existing.m_FieldsFilled)
                {
                    m_PlaceholderDepth = 0;
                }
                if (existing != null)
                {
                    Placeholders.FillFields(existing);
                    return existing;
                }
            }
            return GetOrAddForPlaceholder(type);
        }

        /// <summary>
        /// Unlike Unity, which gives null when the type is absent, a placeholder object adds a
        /// blank component of that type (when Placeholders.CanAdd allows it) and returns it. It
        /// also fills the fields of an existing component on demand, after resetting
        /// m_PlaceholderDepth to 0 if the component is missing or its fields are not yet filled.
        /// </summary>
        public T GetComponent<T>()
        {
            Component c = GetOrAddOnDemand(typeof(T));
            if (c is T found)
            {
                return found;
            }
            return default(T);
        }

        internal Component FindInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !ActiveChain)
            {
                return null;
            }
            Component c = FindComponent(type);
            if (c != null)
            {
                return c;
            }
            List<Transform> children = m_Transform.m_Children;
            for (int i = 0; i < children.Count; i++)
            {
                GameObject child = children[i].m_GameObject;
                if (child == null || child.m_Destroyed)
                {
                    continue;
                }
                c = child.FindInChildren(type, includeInactive);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// If nothing is found on this object or its active children, a placeholder object adds a
        /// blank component to itself and returns it, where Unity gives null.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            Component c = FindInChildren(typeof(T), false);
            if (c == null && m_Placeholder && !m_Destroyed && Placeholders.CanAdd(typeof(T)))
            {
                m_PlaceholderDepth = 0;
                c = AddComponentInternal(Placeholders.BlankType(typeof(T)));
            }
            if (c is T found)
            {
                return found;
            }
            return default(T);
        }

        internal void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !m_ActiveSelf)
            {
                return;
            }
            for (int i = 0; i < m_Components.Count; i++)
            {
                Component c = m_Components[i];
                if (!c.m_Destroyed && c is T found)
                {
                    result.Add(found);
                }
            }
            List<Transform> children = m_Transform.m_Children;
            for (int i = 0; i < children.Count; i++)
            {
                GameObject child = children[i].m_GameObject;
                if (child != null && !child.m_Destroyed)
                {
                    child.CollectInChildren(result, includeInactive);
                }
            }
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>
        /// When nothing is found and the object is a placeholder, asking for a Renderer type adds
        /// one blank renderer to this object and returns it alone, where Unity gives an empty
        /// array; other types still give an empty array.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            if (includeInactive || ActiveChain)
            {
                CollectInChildren(result, includeInactive);
            }
            // A blank model stands for its absent mesh: asked for its renderers, it has one blank renderer.
            if (result.Count == 0 && m_Placeholder && !m_Destroyed && typeof(Renderer).IsAssignableFrom(typeof(T)) && Placeholders.CanAdd(typeof(T)))
            {
                m_PlaceholderDepth = 0;
                result.Add((T)(object)AddComponentInternal(Placeholders.BlankType(typeof(T))));
            }
            return result.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            Transform t = m_Transform;
            while (t != null)
            {
                GameObject g = t.m_GameObject;
                if (g != null && g.ActiveChain)
                {
                    Component c = g.FindComponent(typeof(T));
                    if (c is T found)
                    {
                        return found;
                    }
                }
                t = t.m_Parent;
            }
            return default(T);
        }

        // Over the live active objects of the scene: a plain name matches any object, a path "a/b" is
        // followed from a root ("/a/b" insists that a is a root).
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            List<GameObject> all = Lifecycle.AllGameObjects();
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject g in all)
                {
                    if (!g.m_Destroyed && g.name == name && g.IsLive)
                    {
                        return g;
                    }
                }
                return null;
            }
            bool rootOnly = name[0] == '/';
            string path = rootOnly ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? null : path.Substring(slash + 1);
            foreach (GameObject g in all)
            {
                if (g.m_Destroyed || g.name != first || !g.IsLive)
                {
                    continue;
                }
                if (rootOnly && g.m_Transform.m_Parent != null)
                {
                    continue;
                }
                Transform found = rest == null ? g.m_Transform : g.m_Transform.FindPath(rest, false);
                if (found != null && found.m_GameObject.IsLive)
                {
                    return found.m_GameObject;
                }
            }
            return null;
        }
    }
}
