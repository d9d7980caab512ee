// Stand-in for UnityEngine.UI layout components: they keep their settings; no layout is computed headless.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Only top is kept, while Unity's RectOffset also has left, right and bottom;
    /// GridLayoutGroup.Corner lacks Unity's LowerLeft and LowerRight.
    /// </summary>
    [Serializable]
    public class RectOffset
    {
        public int top { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; } = -1f;

        public float minHeight { get; set; } = -1f;

        public float preferredHeight { get; set; } = -1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        private RectOffset _padding = new RectOffset();

        public RectOffset padding
        {
            get { return _padding; }
            set { _padding = value ?? new RectOffset(); }
        }

        public TextAnchor childAlignment { get; set; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner
        {
            UpperLeft,
            UpperRight
        }

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        public Corner startCorner { get; set; }

        public int constraintCount { get; set; } = 2;
    }

    public class ContentSizeFitter : UIBehaviour
    {
        // Sizing to the content is layout work, which the stand-in does not do.
        public virtual void SetLayoutVertical()
        {
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }

    // Layout is not computed headless: rebuild requests have nothing to do.
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
