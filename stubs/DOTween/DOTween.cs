// Stand-in for DOTween: makes sequences and value tweens, and kills running tweens by target.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(null, duration, () => start = getter(), p => setter(start + (endValue - start) * p));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            return new Tweener(null, duration, () => start = getter(),
                p => setter((int)Math.Round(start + (endValue - start) * (double)p)));
        }

        public static Tweener To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            long start = 0;
            return new Tweener(null, duration, () => start = getter(),
                p => setter((long)Math.Round(start + (endValue - start) * (double)p)));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(null, duration, () => start = getter(), p => setter(Vector3.LerpUnclamped(start, endValue, p)));
        }

        // Kills the running tweens whose target is the given object; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
            {
                return 0;
            }
            int count = 0;
            // Tweens are matched by target only, so a tween whose id equals targetOrId survives
            // here, unlike DOTween, where Kill also kills tweens by id.
            foreach (Tween tween in TweenRunner.Running())
            {
                if (tween.active && tween.sequenceParent == null && tween.target != null && targetOrId.Equals(tween.target))
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        public static int KillAll(bool complete = false)
        {
            int count = 0;
            foreach (Tween tween in TweenRunner.Running())
            {
                if (tween.active && tween.sequenceParent == null)
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }
    }
}
