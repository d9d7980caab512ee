// Stand-in for DOTween: keeps the running tweens and moves them on every frame of the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class TweenRunner
    {
        private static readonly List<Tween> running = new List<Tween>();
        private static bool hooked;

        internal static void Add(Tween tween)
        {
            Hook();
            running.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            running.Remove(tween);
        }

        // The tweens that run on their own (not inside a sequence) and are still alive.
        internal static Tween[] Running()
        {
            return running.ToArray();
        }

        private static void Hook()
        {
            if (hooked)
            {
                return;
            }
            hooked = true;
            // The frame's scaled delta time (Time.deltaTime).
            Engine.FrameUpdated += Update;
        }

        internal static void Update(float deltaTime)
        {
            // Tweens made during this frame's callbacks start on the next frame.
            foreach (Tween tween in running.ToArray())
            {
                if (!tween.active || tween.sequenceParent != null)
                {
                    continue;
                }
                if (tween.TargetIsGone())
                {
                    tween.Kill(false);
                    continue;
                }
                try
                {
                    tween.Advance(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogError("DOTween: a tween failed and was killed: " + e);
                    tween.Kill(false);
                }
            }
        }

        internal static void ReportCallbackError(Exception e)
        {
            Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e);
        }

        internal static void ReportTargetError(Exception e)
        {
            Debug.LogWarning("DOTween: a tween whose target failed was killed: " + e);
        }
    }
}
