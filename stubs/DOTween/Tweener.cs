// Stand-in for DOTween: a tween that moves one value from its start (read when the tween starts) to its end.
using System;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        // Reads the start value; then apply shows the value at an eased progress (0 = start, 1 = end).
        private readonly Action startup;
        private readonly Action<float> apply;
        private bool broken;

        internal TweenCallback<int> onWaypointChange;
        internal bool firesCallbacks;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            TweenRunner.Add(this);
        }

        internal override void Startup()
        {
            if (startup == null || TargetIsGone())
            {
                return;
            }
            try
            {
                startup();
            }
            catch (Exception e)
            {
                Break(e);
            }
        }

        internal override void ApplyLoopPosition(float position, float prevPosition, UpdateMode mode)
        {
            if (broken)
            {
                return;
            }
            if (TargetIsGone())
            {
                // Inside a sequence: the part whose target was destroyed stops, the rest plays on.
                broken = true;
                return;
            }
            float progress = duration > 0f ? position / duration : 1f;
            float eased = Easing.Evaluate(easeType, progress);
            firesCallbacks = mode == UpdateMode.Update;
            try
            {
                apply(eased);
            }
            catch (Exception e)
            {
                Break(e);
            }
            finally
            {
                firesCallbacks = false;
            }
        }

        // A setter that fails (its target gone) stops the tween quietly, as DOTween's safe mode does.
        private void Break(Exception e)
        {
            broken = true;
            if (!TargetIsGone())
            {
                TweenRunner.ReportTargetError(e);
            }
            if (sequenceParent == null)
            {
                Kill(false);
            }
        }
    }
}
