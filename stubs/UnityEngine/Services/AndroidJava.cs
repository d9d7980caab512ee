// Stand-in for UnityEngine: AndroidJavaObject / AndroidJavaClass, plain stand-ins (there is no Java here: calls return default values or blank objects;
// the Unity player's activity is UnityPlayerActivity, which answers the native store plugin's calls).
using System;

namespace UnityEngine
{
    // A block of code handed to Java as a java.lang.Runnable (e.g. for runOnUiThread).
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        public override string ToString()
        {
            return "AndroidJavaObject(" + m_ClassName + ")";
        }

        public virtual void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Blank<T>();
        }

        public void Dispose()
        {
        }

        // What a Java call answers here: a new blank object when a Java object is asked for, else the default value.
        internal static T Blank<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject("java.lang.Object");
            }
            if (typeof(T) == typeof(AndroidJavaClass))
            {
                return (T)(object)new AndroidJavaClass("java.lang.Class");
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new UnityPlayerActivity();
            }
            return Blank<T>();
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Blank<T>();
        }
    }
}
