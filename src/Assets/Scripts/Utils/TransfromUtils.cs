using UnityEngine;

/// <summary>
/// Transform helpers: layers over a hierarchy, finding a child at any depth, re-parenting with a reset.
/// </summary>
public static class TransfromUtils
{
    /// <summary>
    /// Puts obj and its children (the inactive ones too when includeInactive) on the named layer.
    /// </summary>
    public static void SetTransforLayer(this GameObject obj, string layerName, bool includeInactive = false)
    {
        if (obj == null)
        {
            return;
        }
        int layer = LayerMask.NameToLayer(layerName);
        if (layer < 0)
        {
            return;
        }
        foreach (Transform t in obj.GetComponentsInChildren<Transform>(includeInactive))
        {
            t.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// The first descendant of root named name (breadth first), or root.Find(name) when there is none.
    /// </summary>
    public static Transform FindChild(Transform root, string name)
    {
        if (root == null || string.IsNullOrEmpty(name))
        {
            return null;
        }
        System.Collections.Generic.Queue<Transform> queue = new System.Collections.Generic.Queue<Transform>();
        queue.Enqueue(root);
        while (queue.Count > 0)
        {
            Transform current = queue.Dequeue();
            for (int i = 0; i < current.childCount; i++)
            {
                Transform child = current.GetChild(i);
                if (child.name == name)
                {
                    return child;
                }
                queue.Enqueue(child);
            }
        }
        return root.Find(name);
    }

    /// <summary>
    /// Makes child a child of parent with a zero local position and rotation and a unit scale.
    /// </summary>
    public static void SetParentAndReset(Transform parent, Transform child)
    {
        if (child == null)
        {
            return;
        }
        child.SetParent(parent, false);
        ResetLocalTransform(child);
    }

    public static void ResetLocalTransform(Transform transform)
    {
        if (transform == null)
        {
            return;
        }
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }
}
