// Stand-in for DOTween: the easing curves, turning a tween's linear progress into its eased progress.
using System;

namespace DG.Tweening.Core
{
    /// <summary>
    /// Pins progress at or past the ends to exactly 0 and 1, then shapes it by the chosen curve.
    /// </summary>
    internal static class Easing
    {
        /// <summary>
        /// Fixed overshoot for the Back curves; DOTween lets SetEase change it.
        /// </summary>
        private const float BackOvershoot = 1.70158f;

        // t is the linear progress (0 to 1); the result may leave 0..1 for the Back curves.
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            float u;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2.0);
                case Ease.InOutSine:
                    return (float)(-0.5 * (Math.Cos(Math.PI * t) - 1.0));
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    u = t - 1f;
                    return u * u * u + 1f;
                case Ease.OutQuart:
                    u = t - 1f;
                    return 1f - u * u * u * u;
                case Ease.OutQuint:
                    u = t - 1f;
                    return u * u * u * u * u + 1f;
                case Ease.OutCirc:
                    u = t - 1f;
                    return (float)Math.Sqrt(1f - u * u);
                case Ease.InBack:
                    return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
                case Ease.OutBack:
                    u = t - 1f;
                    return u * u * ((BackOvershoot + 1f) * u + BackOvershoot) + 1f;
                default:
                    return t;
            }
        }
    }
}
