using UnityEngine;

/// <summary>
/// Size and edge offsets of a RectTransform.
/// </summary>
public static class RectTransformExtensions
{
    public static float GetWidth(this RectTransform rt)
    {
        return rt.rect.width;
    }

    public static float GetHeight(this RectTransform rt)
    {
        return rt.rect.height;
    }

    /// <summary>
    /// Makes the rect width wide, keeping the anchors and the pivot's place.
    /// </summary>
    public static void SetWidth(this RectTransform rt, float width)
    {
        float stretch = ParentSize(rt).x * (rt.anchorMax.x - rt.anchorMin.x);
        rt.sizeDelta = new Vector2(width - stretch, rt.sizeDelta.y);
    }

    /// <summary>
    /// Makes the rect height high, keeping the anchors and the pivot's place.
    /// </summary>
    public static void SetHeight(this RectTransform rt, float height)
    {
        float stretch = ParentSize(rt).y * (rt.anchorMax.y - rt.anchorMin.y);
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height - stretch);
    }

    /// <summary>
    /// The left edge's offset from its anchor (offsetMin.x).
    /// </summary>
    public static void SetLeft(this RectTransform rt, float left)
    {
        rt.offsetMin = new Vector2(left, rt.offsetMin.y);
    }

    /// <summary>
    /// The right edge's offset from its anchor (offsetMax.x).
    /// </summary>
    public static void SetRight(this RectTransform rt, float right)
    {
        rt.offsetMax = new Vector2(right, rt.offsetMax.y);
    }

    /// <summary>
    /// The top edge's offset from its anchor (offsetMax.y).
    /// </summary>
    public static void SetTop(this RectTransform rt, float top)
    {
        rt.offsetMax = new Vector2(rt.offsetMax.x, top);
    }

    /// <summary>
    /// The bottom edge's offset from its anchor (offsetMin.y).
    /// </summary>
    public static void SetBottom(this RectTransform rt, float bottom)
    {
        rt.offsetMin = new Vector2(rt.offsetMin.x, bottom);
    }

    private static Vector2 ParentSize(RectTransform rt)
    {
        RectTransform parent = rt.parent as RectTransform;
        return parent == null ? Vector2.zero : parent.rect.size;
    }
}
