// Stand-in for UnityEngine: Instantiate, a deep copy of an object's hierarchy with its references remapped to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>
        /// Unity's serializer stops after ten levels of nested plain classes; this copy gives up
        /// after eight levels of nesting.
        /// </summary>
        private const int MaxNesting = 8;

        internal static object CreateBlank(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                // No parameterless constructor: a bare object, with the engine's own defaults set by hand.
                object bare = RuntimeHelpers.GetUninitializedObject(type);
                Behaviour b = bare as Behaviour;
                if (b != null)
                {
                    b.m_Enabled = true;
                }
                return bare;
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
        }

        internal static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        // The fields Unity serializes on a script: public or [SerializeField], not static, readonly or [NonSerialized].
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        private static bool IsCoreBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        internal static Object Instantiate(Object original, Transform parent, bool hasParent, bool worldPositionStays)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (hasParent && !Object.IsAlive(parent))
            {
                parent = null;
            }
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcComp != null)
            {
                srcGo = srcComp.m_GameObject;
            }
            if (srcGo == null)
            {
                Object copy = (Object)CreateBlank(original.GetType());
                Dictionary<object, object> none = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                CopyFields(original, copy, none, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            int rootDepth = srcGo.m_PlaceholderDepth;
            GameObject root = CloneTree(srcGo, null, map, pairs, rootDepth);
            root.m_ItemCopy = srcGo.m_Placeholder && !srcGo.RootObject.m_IsAsset;
            // Out of the scene while the copy is assembled, so that no script runs on a half-made object.
            root.m_IsAsset = true;
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map, 0);
                Behaviour sb = pair.Key as Behaviour;
                if (sb != null)
                {
                    ((Behaviour)pair.Value).m_Enabled = sb.m_Enabled;
                }
                pair.Value.m_FieldsFilled = pair.Key.m_FieldsFilled;
            }
            root.name = srcGo.name + "(Clone)";
            if (srcGo.m_Placeholder)
            {
                foreach (KeyValuePair<Component, Component> pair in pairs)
                {
                    if (!pair.Value.m_FieldsFilled)
                    {
                        Placeholders.FillFields(pair.Value);
                    }
                }
            }
            if (hasParent && parent != null)
            {
                root.m_Transform.SetParent(parent, worldPositionStays);
            }
            else
            {
                root.m_Transform.rotation = srcGo.m_Transform.rotation;
                root.m_Transform.position = srcGo.m_Transform.position;
            }
            root.m_IsAsset = false;
            Lifecycle.RefreshTree(root);
            if (srcComp != null)
            {
                object mapped;
                return map.TryGetValue(srcComp, out mapped) ? (Object)mapped : null;
            }
            return root;
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map,
            List<KeyValuePair<Component, Component>> pairs, int rootDepth)
        {
            Transform st = src.m_Transform;
            GameObject dst = new GameObject(src.name, st is RectTransform);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.m_Placeholder = src.m_Placeholder;
            dst.m_PlaceholderDepth = Math.Max(0, src.m_PlaceholderDepth - rootDepth);
            dst.m_FieldNode = src.m_FieldNode;
            Transform dt = dst.m_Transform;
            map[src] = dst;
            map[st] = dt;
            dt.m_LocalRotation = st.m_LocalRotation;
            dt.m_LocalScale = st.m_LocalScale;
            dt.m_LocalPosition = st.m_LocalPosition;
            RectTransform srt = st as RectTransform;
            if (srt != null)
            {
                RectTransform drt = (RectTransform)dt;
                drt.m_AnchorMin = srt.m_AnchorMin;
                drt.m_AnchorMax = srt.m_AnchorMax;
                drt.m_AnchoredPosition = srt.m_AnchoredPosition;
                drt.m_SizeDelta = srt.m_SizeDelta;
                drt.m_Pivot = srt.m_Pivot;
                drt.m_PositionZ = srt.m_PositionZ;
            }
            if (parent != null)
            {
                dt.m_Parent = parent;
                parent.m_Children.Add(dt);
            }
            foreach (Component sc in src.m_Components)
            {
                if (sc is Transform || sc.m_Destroyed)
                {
                    continue;
                }
                Component dc = (Component)CreateBlank(sc.GetType());
                dc.m_GameObject = dst;
                dst.m_Components.Add(dc);
                map[sc] = dc;
                pairs.Add(new KeyValuePair<Component, Component>(sc, dc));
            }
            foreach (Transform child in st.m_Children)
            {
                if (child.m_GameObject != null && !child.m_GameObject.m_Destroyed)
                {
                    CloneTree(child.m_GameObject, dt, map, pairs, rootDepth);
                }
            }
            return dst;
        }

        // Copies the state of src into dst (same type). Script types copy what Unity serializes; the
        // engine's own types copy all their fields. Collections are copied, references into the copied
        // hierarchy are remapped; values that cannot be copied keep what dst's constructor made.
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int nesting)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = src.GetType(); t != null && !IsCoreBase(t); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsLiteral || (engine ? f.IsNotSerialized : !IsSerialized(f)))
                    {
                        continue;
                    }
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    object value = f.GetValue(src);
                    object copy;
                    if (TryCopy(value, f.FieldType, map, engine, nesting, out copy))
                    {
                        f.SetValue(dst, copy);
                    }
                    else if (engine && f.GetValue(dst) == null)
                    {
                        f.SetValue(dst, value);
                    }
                }
            }
        }

        private static bool TryCopy(object value, Type declared, Dictionary<object, object> map, bool engine, int nesting, out object copy)
        {
            copy = null;
            // For a script field whose type is a [Serializable] plain class, Unity's copy holds a
            // new instance made by its serializer in place of null; here null stays null.
            if (value == null)
            {
                return true;
            }
            Object uo = value as Object;
            if (uo != null)
            {
                if (!engine && !typeof(Object).IsAssignableFrom(declared))
                {
                    return false;
                }
                object mapped;
                copy = map.TryGetValue(uo, out mapped) ? mapped : uo;
                return true;
            }
            Type vt = value.GetType();
            // Unity copies a custom struct only when it is marked [Serializable]; here every value
            // type, marked or not, is copied as it stands.
            if (vt.IsPrimitive || vt.IsEnum || value is string || value is decimal || vt.IsValueType)
            {
                copy = value;
                return true;
            }
            if (value is Delegate || nesting >= MaxNesting)
            {
                return false;
            }
            Array arr = value as Array;
            if (arr != null)
            {
                // Unity does not serialize arrays of rank two or more, so its copy keeps the
                // field's value from construction; here such an array is cloned shallowly and
                // shares its elements with the source.
                if (arr.Rank != 1)
                {
                    copy = arr.Clone();
                    return true;
                }
                Type et = vt.GetElementType();
                if (typeof(Delegate).IsAssignableFrom(et))
                {
                    return false;
                }
                Array na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    object ec;
                    object ev = arr.GetValue(i);
                    if (TryCopy(ev, et, map, engine, nesting + 1, out ec))
                    {
                        na.SetValue(ec, i);
                    }
                    else if (engine)
                    {
                        na.SetValue(ev, i);
                    }
                    else
                    {
                        return false;
                    }
                }
                copy = na;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = vt.GetGenericArguments()[0];
                if (typeof(Delegate).IsAssignableFrom(et))
                {
                    return false;
                }
                IList src = (IList)value;
                IList nl = (IList)Activator.CreateInstance(vt);
                foreach (object ev in src)
                {
                    object ec;
                    if (TryCopy(ev, et, map, engine, nesting + 1, out ec))
                    {
                        nl.Add(ec);
                    }
                    else if (engine)
                    {
                        nl.Add(ev);
                    }
                    else
                    {
                        return false;
                    }
                }
                copy = nl;
                return true;
            }
            if (engine && value is IDictionary && vt.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary nd = (IDictionary)Activator.CreateInstance(vt);
                foreach (DictionaryEntry e in (IDictionary)value)
                {
                    object vc;
                    if (!TryCopy(e.Value, typeof(object), map, true, nesting + 1, out vc))
                    {
                        vc = e.Value;
                    }
                    nd[e.Key] = vc;
                }
                copy = nd;
                return true;
            }
            // Unity serializes a plain class by the field's declared type, so a derived instance
            // comes back as the declared class and a field of interface type is not kept; here the
            // runtime type is copied whenever the declared type accepts it.
            if (vt.IsSerializable && !vt.IsAbstract && (engine || declared.IsAssignableFrom(vt)))
            {
                object nobj = CreateBlank(vt);
                CopyFields(value, nobj, map, nesting + 1);
                copy = nobj;
                return true;
            }
            return false;
        }
    }
}
