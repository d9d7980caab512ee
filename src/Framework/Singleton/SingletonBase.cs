using UnityEngine;

/// <summary>
/// A component that exists once: GetInstance makes it on its own game object the first time it is asked for.
/// </summary>
public class SingletonBase<T> : MonoBehaviour where T : SingletonBase<T>
{
    private static T _instance;

    public static T GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameObject(typeof(T).Name).AddComponent<T>();
        }
        return _instance;
    }
}
