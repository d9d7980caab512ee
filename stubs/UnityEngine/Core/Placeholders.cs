// Stand-in for UnityEngine: blank placeholder prefabs that stand for the absent art and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // A placeholder GameObject stands for a blank prefab: GetComponent / GetComponentInChildren add a blank
    // component when none is there, Transform.Find creates the missing children, and a component added to
    // it gets its serialized GameObject / component fields filled with blank children named after the field
    // and its engine-asset fields (Sprite, Material …) with blank assets (arrays and lists with ArraySize of
    // them). Filling goes down MaxDepth levels of such fields; deeper
    // components are filled when an instance of them is made. Instances of placeholders are placeholders; in a
    // copy of a blank item of the scene, the nodes made for fields have the children the code counts.
    internal static class Placeholders
    {
        internal const int ArraySize = 64;
        internal const int MaxDepth = 2;

        private static readonly Dictionary<Type, Type> s_BlankTypes = new Dictionary<Type, Type>();

        // The component a blank prefab holds where an engine widget is asked for: the game's own subclass of it
        // when the game derives it along one line (UIText : Text, UIButton : Button …), else the widget itself.
        internal static Type BlankType(Type t)
        {
            if (t.Assembly != typeof(Placeholders).Assembly)
            {
                return t;
            }
            lock (s_BlankTypes)
            {
                Type found;
                if (s_BlankTypes.TryGetValue(t, out found))
                {
                    return found;
                }
                found = t;
                while (true)
                {
                    List<Type> subs = new List<Type>();
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (a == typeof(Placeholders).Assembly || a.IsDynamic)
                        {
                            continue;
                        }
                        Type[] types;
                        try
                        {
                            types = a.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            types = e.Types;
                        }
                        foreach (Type candidate in types)
                        {
                            if (candidate != null && candidate.BaseType == found)
                            {
                                subs.Add(candidate);
                            }
                        }
                    }
                    if (subs.Count != 1 || !CanAdd(subs[0]))
                    {
                        break;
                    }
                    found = subs[0];
                }
                s_BlankTypes[t] = found;
                return found;
            }
        }

        // Scripts that the host's prefabs do not carry (Engine.PrefabsLack): GetComponent finds none on a blank prefab,
        // and the game adds them itself.
        internal static readonly HashSet<Type> NotOnPrefabs = new HashSet<Type>();

        internal static bool CanAdd(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface
                && !t.ContainsGenericParameters && !typeof(Transform).IsAssignableFrom(t)
                && !NotOnPrefabs.Contains(t);
        }

        // A placeholder prefab asset (out of the scene: its scripts do not run until it is instantiated).
        internal static GameObject CreateAsset(string name)
        {
            GameObject go = new GameObject(name, true);
            go.m_Placeholder = true;
            go.m_IsAsset = true;
            return go;
        }

        internal static GameObject CreateChild(Transform parent, string name, int depth)
        {
            GameObject go = new GameObject(name, true);
            go.m_Placeholder = true;
            go.m_PlaceholderDepth = depth;
            Transform t = go.m_Transform;
            t.m_Parent = parent;
            parent.m_Children.Add(t);
            return go;
        }

        // A blank object of the asked type: a placeholder prefab for GameObject and components, a
        // blank instance (with its prefab fields filled) for other engine objects.
        internal static Object CreateBlankAsset(Type type, string name)
        {
            if (type == null || !typeof(Object).IsAssignableFrom(type))
            {
                return null;
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = CreateAsset(name);
                if (type == typeof(Object) || type == typeof(GameObject))
                {
                    return go;
                }
                if (type.IsAssignableFrom(typeof(RectTransform)))
                {
                    return go.m_Transform;
                }
                return go.GetOrAddForPlaceholder(type);
            }
            if (type.IsAbstract || type.ContainsGenericParameters)
            {
                return null;
            }
            return MakeAsset(type, name, 0);
        }

        // A blank engine asset (Sprite, Material, ScriptableObject …); its own prefab fields are filled
        // while depth allows. A blank TextAsset is empty.
        private static Object MakeAsset(Type type, string name, int depth)
        {
            if (type != typeof(TextAsset)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            Object blank = type == typeof(TextAsset) ? new TextAsset(new byte[0], name) : (Object)Cloner.CreateBlank(type);
            blank.name = name;
            if (depth < MaxDepth)
            {
                FillObject(blank, null, depth, 0);
            }
            return blank;
        }

        /// <summary>
        /// Unity leaves a new component's unassigned object fields null, but this stub fills them
        /// with blank objects, and with blank child objects when the component sits on a
        /// placeholder.
        /// </summary>
        internal static void FillFields(Component c)
        {
            GameObject go = c.m_GameObject;
            if (c.m_FieldsFilled || go == null || go.m_PlaceholderDepth >= MaxDepth || c is Transform)
            {
                return;
            }
            c.m_FieldsFilled = true;
            FillObject(c, go, go.m_PlaceholderDepth, 0);
        }

        // Fills the serialized fields of target that are still null (or empty collections). Objects made
        // for component / GameObject fields are children of owner, or asset placeholders when owner is null.
        private static void FillObject(object target, GameObject owner, int depth, int nesting)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            Type own = target.GetType();
            for (Type t = own; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (!Cloner.IsSerialized(f))
                    {
                        continue;
                    }
                    object current = f.GetValue(target);
                    Type ft = f.FieldType;
                    string fieldName = FieldName(f);
                    try
                    {
                        object value = MakeValue(ft, current, own, fieldName, owner, depth, nesting);
                        if (!ReferenceEquals(value, current))
                        {
                            f.SetValue(target, value);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogExceptionInternal(e);
                    }
                }
            }
        }

        private static object MakeValue(Type ft, object current, Type own, string fieldName, GameObject owner, int depth, int nesting)
        {
            if (IsFillable(ft, own))
            {
                if (current != null && !(current is Object && !Object.IsAlive((Object)current)))
                {
                    return current;
                }
                return MakeOne(ft, fieldName, owner, depth);
            }
            if (ft.IsArray && ft.GetArrayRank() == 1)
            {
                Type et = ft.GetElementType();
                Array arr = current as Array;
                if (IsFillable(et, own) && (arr == null || arr.Length == 0))
                {
                    // Unity gives an unset serialized array no elements, but here an element type
                    // that can be made blank gets ArraySize (64) blank elements.
                    Array na = Array.CreateInstance(et, ArraySize);
                    for (int i = 0; i < ArraySize; i++)
                    {
                        na.SetValue(MakeOne(et, fieldName + i, owner, depth), i);
                    }
                    return na;
                }
                return current ?? (IsSerializedElement(et) ? Array.CreateInstance(et, 0) : null);
            }
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = ft.GetGenericArguments()[0];
                IList list = current as IList;
                if (IsFillable(et, own) && (list == null || list.Count == 0))
                {
                    IList nl = list ?? (IList)Activator.CreateInstance(ft);
                    for (int i = 0; i < ArraySize; i++)
                    {
                        nl.Add(MakeOne(et, fieldName + i, owner, depth));
                    }
                    return nl;
                }
                return current ?? (IsSerializedElement(et) ? Activator.CreateInstance(ft) : null);
            }
            if (current != null)
            {
                return current;
            }
            if (ft == typeof(string))
            {
                return string.Empty;
            }
            if (!ft.IsValueType && !ft.IsAbstract && !ft.IsInterface && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft)
                && !typeof(Delegate).IsAssignableFrom(ft) && !ft.ContainsGenericParameters && nesting < 3
                && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object inner = Activator.CreateInstance(ft, true);
                FillObject(inner, owner, depth, nesting + 1);
                return inner;
            }
            return null;
        }

        // An array or list is serialized (so a blank prefab holds it empty) only when its elements are.
        private static bool IsSerializedElement(Type et)
        {
            return et.IsSerializable || typeof(Object).IsAssignableFrom(et);
        }

        // GameObject, components and engine assets that can be made blank; never the owner's own type or
        // its ancestors.
        private static bool IsFillable(Type ft, Type own)
        {
            if (ft == typeof(GameObject))
            {
                return true;
            }
            if (!typeof(Component).IsAssignableFrom(ft))
            {
                return typeof(Object).IsAssignableFrom(ft) && ft != typeof(Object) && !ft.IsAbstract
                    && !ft.ContainsGenericParameters && !ft.IsAssignableFrom(own);
            }
            if (ft.IsAssignableFrom(typeof(RectTransform)))
            {
                return true;
            }
            return CanAdd(ft) && !ft.IsAssignableFrom(own);
        }

        private static object MakeOne(Type ft, string name, GameObject owner, int depth)
        {
            if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))
            {
                return MakeAsset(ft, name, depth + 1);
            }
            GameObject go;
            if (owner != null)
            {
                go = CreateChild(owner.m_Transform, name, depth + 1);
            }
            else
            {
                go = CreateAsset(name);
                go.m_PlaceholderDepth = depth + 1;
            }
            go.m_FieldNode = true;
            if (ft == typeof(GameObject))
            {
                return go;
            }
            if (ft.IsAssignableFrom(typeof(RectTransform)))
            {
                return go.m_Transform;
            }
            return go.GetOrAddForPlaceholder(ft);
        }

        // A copy of a blank item of the scene (a template the game copies, as a table's cell) stands for an item of a
        // real prefab, whose groups hold their children: a node made for one of its fields, counted while it has none,
        // gets ArraySize blank children (once), as arrays and lists get their elements.
        internal static void FillChildren(Transform t)
        {
            GameObject go = t.m_GameObject;
            if (go == null || !go.m_FieldNode || !InItemCopy(t))
            {
                return;
            }
            go.m_FieldNode = false;
            if (t.m_Children.Count > 0)
            {
                return;
            }
            for (int i = 0; i < ArraySize; i++)
            {
                CreateChild(t, "Child" + i, go.m_PlaceholderDepth);
            }
        }

        private static bool InItemCopy(Transform t)
        {
            for (; t != null; t = t.m_Parent)
            {
                if (t.m_GameObject != null && t.m_GameObject.m_ItemCopy)
                {
                    return true;
                }
            }
            return false;
        }

        private static string FieldName(FieldInfo f)
        {
            string n = f.Name;
            if (n.StartsWith("<", StringComparison.Ordinal))
            {
                int end = n.IndexOf('>');
                if (end > 1)
                {
                    return n.Substring(1, end - 1);
                }
            }
            return n;
        }
    }
}
