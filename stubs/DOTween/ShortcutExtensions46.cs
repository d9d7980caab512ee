// Stand-in for DOTween: the tween shortcuts on UI parts (fade and colour of images and texts, canvas groups, anchored positions, scroll positions, typed text).
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut makes a Tweener on the UI part that reads the start value in its startup
    /// action and writes a blend toward the end value for the progress p, rounding to whole units
    /// when snapping is set.
    /// </summary>
    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return GraphicFade(target, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return GraphicFade(target, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.alpha, p => target.alpha = start + (endValue - start) * p);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            Color start = Color.clear;
            return new Tweener(target, duration, () => start = target.color, p => target.color = new Color(
                start.r + (endValue.r - start.r) * p,
                start.g + (endValue.g - start.g) * p,
                start.b + (endValue.b - start.b) * p,
                start.a + (endValue.a - start.a) * p));
        }

        // Writes endValue letter by letter over the old text.
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            string start = string.Empty;
            string end = endValue ?? string.Empty;
            return new Tweener(target, duration, () => start = target.text ?? string.Empty, p =>
            {
                // Every character counts as a letter, rich-text tags included; DOTween's DOText
                // skips tags by default and can scramble, which this stub cannot.
                int shown = Math.Max(0, Math.Min(end.Length, (int)Math.Round(end.Length * p)));
                string rest = start.Length > shown ? start.Substring(shown) : string.Empty;
                target.text = p >= 1f ? end : end.Substring(0, shown) + rest;
            });
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 start = Vector2.zero;
            return new Tweener(target, duration, () => start = target.anchoredPosition, p =>
            {
                Vector2 value = Vector2.LerpUnclamped(start, endValue, p);
                target.anchoredPosition = snapping ? new Vector2((float)Math.Round(value.x), (float)Math.Round(value.y)) : value;
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return AnchorAxis(target, 0, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return AnchorAxis(target, 1, endValue, duration, snapping);
        }

        public static Tweener DONormalizedPos(this ScrollRect target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 start = Vector2.zero;
            return new Tweener(target, duration, () => start = target.normalizedPosition, p =>
            {
                Vector2 value = Vector2.LerpUnclamped(start, endValue, p);
                target.normalizedPosition = snapping ? new Vector2((float)Math.Round(value.x), (float)Math.Round(value.y)) : value;
            });
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.verticalNormalizedPosition, p =>
            {
                float value = start + (endValue - start) * p;
                target.verticalNormalizedPosition = snapping ? (float)Math.Round(value) : value;
            });
        }

        // Tweens the alpha only, keeping whatever colour the graphic has at each step.
        private static Tweener GraphicFade(Graphic target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.color.a, p =>
            {
                Color c = target.color;
                c.a = start + (endValue - start) * p;
                target.color = c;
            });
        }

        private static Tweener AnchorAxis(RectTransform target, int axis, float endValue, float duration, bool snapping)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.anchoredPosition[axis], p =>
            {
                float value = start + (endValue - start) * p;
                Vector2 current = target.anchoredPosition;
                current[axis] = snapping ? (float)Math.Round(value) : value;
                target.anchoredPosition = current;
            });
        }
    }
}
