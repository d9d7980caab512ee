// Stand-in for DOTween: the chained settings and callbacks of a tween, and the building of sequences.
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>
    /// Each call sets a field on the tween and returns it for chaining; a null tween passes
    /// through, and the sequence calls forward to Sequence's insert methods.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Only this overload exists: DOTween's SetEase with an overshoot or a curve is absent, so
        /// Back eases keep their fixed overshoot.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.easeType = ease;
            }
            return t;
        }

        // loops -1 plays for ever; 0 counts as 1.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null)
            {
                t.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null)
            {
                t.delay = delay;
            }
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null)
            {
                t.autoKill = autoKillOnCompletion;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onStart = action;
            }
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onUpdate = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        // Called with the index of each path waypoint the tween reaches (0 = where the path starts).
        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween
        {
            Tweener tweener = t as Tweener;
            if (tweener != null)
            {
                tweener.onWaypointChange = action;
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null)
            {
                s.AppendTween(t);
            }
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null)
            {
                s.JoinTween(t);
            }
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null)
            {
                s.InsertTween(atPosition, t);
            }
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null)
            {
                s.AppendIntervalAtEnd(interval);
            }
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null)
            {
                s.AppendCallbackAtEnd(callback);
            }
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (s != null)
            {
                s.InsertCallbackAt(atPosition, callback);
            }
            return s;
        }
    }
}
