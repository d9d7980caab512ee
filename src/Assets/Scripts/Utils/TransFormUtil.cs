using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The direct children of a transform: listing them and destroying them.
/// </summary>
public static class TransFormUtil
{
    /// <summary>
    /// Destroys every child of parent (at the end of the frame, as Object.Destroy does).
    /// </summary>
    public static void DestroyChildren(this Transform parent)
    {
        if (parent == null)
        {
            return;
        }
        foreach (Transform child in GetChildren(parent))
        {
            Object.Destroy(child.gameObject);
        }
    }

    public static Transform[] GetChildren(this Transform parent)
    {
        if (parent == null)
        {
            return new Transform[0];
        }
        Transform[] children = new Transform[parent.childCount];
        for (int i = 0; i < children.Length; i++)
        {
            children[i] = parent.GetChild(i);
        }
        return children;
    }

    public static List<GameObject> GetChildrenObjects(this Transform parent)
    {
        List<GameObject> result = new List<GameObject>();
        foreach (Transform child in GetChildren(parent))
        {
            result.Add(child.gameObject);
        }
        return result;
    }
}
