// Stand-in for UnityEngine: the base of every engine object (name, Instantiate, Destroy, null once destroyed).
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name;
        internal bool m_Destroyed;
        internal bool m_DestroyQueued;

        public string name
        {
            // Reading the name of a destroyed object gives its last name in this stub, unlike
            // Unity, which throws a MissingReferenceException.
            get { return GetObjectName(); }
            set { SetObjectName(value); }
        }

        internal virtual string GetObjectName()
        {
            return m_Name ?? string.Empty;
        }

        internal virtual void SetObjectName(string value)
        {
            m_Name = value;
        }

        // Shallow copy used by the cloner for assets that are not components.
        internal Object CloneShallow()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_Destroyed = false;
            copy.m_DestroyQueued = false;
            return copy;
        }

        internal static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !IsAlive(x);
            bool yNull = !IsAlive(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return IsAlive(exists);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return !IsAlive(this);
            }
            Object o = other as Object;
            return !ReferenceEquals(o, null) && this == o;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, true, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, true, worldPositionStays);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            Lifecycle.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            Lifecycle.DestroyNow(obj);
        }

        // Keeps the object when another scene loads; the stand-in loads no other scene, so there is nothing to do.
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }
}
