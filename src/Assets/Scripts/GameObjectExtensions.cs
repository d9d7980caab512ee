using UnityEngine;

/// <summary>
/// Tag and layer of an object and all its descendants.
/// </summary>
public static class GameObjectExtensions
{
    public static void SetTag(this GameObject obj, string tag)
    {
        publicTools.PublicTools.SetTag(obj, tag);
    }

    public static void SetLayer(this GameObject obj, int layer)
    {
        publicTools.PublicTools.SetLayer(obj, layer);
    }
}
