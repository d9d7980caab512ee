// Stand-in for DOTween: a tween's clock (delay, loops, ease, callbacks, kill) shared by tweeners and sequences.
using System;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool autoKill = true;

        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;

        // The sequence this tween was added to: it is then moved by that sequence, not by the frame.
        internal Sequence sequenceParent;

        internal bool active = true;
        internal bool isComplete;
        private bool startupDone;
        private bool started;
        private float elapsedDelay;
        private bool delayComplete;
        // Time since the start, delay excluded, over all loops.
        private float fullPosition;
        private int completedLoops;

        internal Tween()
        {
        }

        // Delay plus every loop: the room the tween takes in a sequence (an endless tween counts once).
        internal float FullDuration
        {
            get { return delay + duration * (loops < 0 ? 1 : loops); }
        }

        private float TotalPlayTime
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        // Reads the start values (tweeners) or sorts the timeline (sequences), once, when first reached.
        internal abstract void Startup();

        // Shows the tween at a position inside one loop; prevPosition is where that loop was before.
        internal abstract void ApplyLoopPosition(float position, float prevPosition, UpdateMode mode);

        // Puts a sequence's children back to their start for a new Restart loop (nothing for tweeners).
        internal virtual void ResetForNewLoop()
        {
        }

        // Back to the start, silently, so that a sequence can play this child again.
        internal void Rewind()
        {
            if (!startupDone)
            {
                return;
            }
            Goto(0f, UpdateMode.Goto);
            fullPosition = 0f;
            completedLoops = 0;
            isComplete = false;
        }

        internal virtual void OnKilled()
        {
        }

        // One frame of a tween that runs on its own (not inside a sequence).
        internal void Advance(float deltaTime)
        {
            if (!active)
            {
                return;
            }
            if (!delayComplete)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay)
                {
                    return;
                }
                deltaTime = elapsedDelay - delay;
                elapsedDelay = delay;
                delayComplete = true;
            }
            Goto(fullPosition + deltaTime, UpdateMode.Update);
        }

        // A sequence moves its child to a time measured from the child's own start, delay included.
        internal void GotoFromSequence(float time, UpdateMode mode)
        {
            if (time < delay)
            {
                if (startupDone)
                {
                    Goto(0f, UpdateMode.Goto);
                }
                return;
            }
            Goto(time - delay, mode);
        }

        // Moves the tween to a time (delay excluded), running loops, callbacks and the end.
        internal void Goto(float to, UpdateMode mode)
        {
            if (!active)
            {
                return;
            }
            bool fire = mode == UpdateMode.Update;
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            if (!started && fire)
            {
                started = true;
                Invoke(onStart);
                if (!active)
                {
                    return;
                }
            }
            float total = TotalPlayTime;
            if (to > total)
            {
                to = total;
            }
            if (to < 0f)
            {
                to = 0f;
            }

            if (duration <= 0f)
            {
                // Nothing to play: the tween is at its end as soon as it is reached.
                ApplyLoopPosition(0f, 0f, mode);
                fullPosition = 0f;
                FinishStep(mode, true);
                return;
            }

            if (to >= fullPosition)
            {
                if (isComplete)
                {
                    return;
                }
                int targetLoop = to >= total ? loops : (int)Math.Floor(to / duration);
                float prevLocal = fullPosition - completedLoops * duration;
                while (completedLoops < targetLoop)
                {
                    ApplyInLoop(completedLoops, duration, prevLocal, mode);
                    completedLoops++;
                    bool last = loops >= 0 && completedLoops >= loops;
                    if (last)
                    {
                        fullPosition = total;
                        FinishStep(mode, true);
                        return;
                    }
                    if (fire)
                    {
                        Invoke(onUpdate);
                        if (!active)
                        {
                            return;
                        }
                    }
                    if (loopType == LoopType.Restart)
                    {
                        ResetForNewLoop();
                    }
                    prevLocal = 0f;
                }
                ApplyInLoop(completedLoops, to - completedLoops * duration, prevLocal, mode);
            }
            else
            {
                // Going back (rewind or a sequence's new loop): no callbacks.
                int loop = (int)Math.Floor(to / duration);
                if (loops >= 0 && loop >= loops)
                {
                    loop = loops - 1;
                }
                float prevLocal = fullPosition - completedLoops * duration;
                if (loop != completedLoops)
                {
                    prevLocal = IsMirrored(loop) ? 0f : duration;
                }
                completedLoops = loop;
                isComplete = false;
                ApplyInLoop(loop, to - loop * duration, prevLocal, UpdateMode.Goto);
            }
            fullPosition = to;
            if (fire)
            {
                Invoke(onUpdate);
            }
        }

        private bool IsMirrored(int loop)
        {
            return loopType == LoopType.Yoyo && loop % 2 == 1;
        }

        private void ApplyInLoop(int loop, float local, float prevLocal, UpdateMode mode)
        {
            if (IsMirrored(loop))
            {
                ApplyLoopPosition(duration - local, duration - prevLocal, mode);
            }
            else
            {
                ApplyLoopPosition(local, prevLocal, mode);
            }
        }

        private void FinishStep(UpdateMode mode, bool reachedEnd)
        {
            if (isComplete)
            {
                return;
            }
            isComplete = reachedEnd;
            if (mode != UpdateMode.Update)
            {
                return;
            }
            Invoke(onUpdate);
            if (!active)
            {
                return;
            }
            Invoke(onComplete);
            if (active && autoKill && sequenceParent == null)
            {
                Kill(false);
            }
        }

        // Ends the tween; with complete it first jumps to its end and runs its callbacks.
        internal void Kill(bool complete)
        {
            if (!active)
            {
                return;
            }
            if (complete && loops >= 0 && !isComplete)
            {
                Goto(TotalPlayTime, UpdateMode.Update);
                if (!active)
                {
                    return;
                }
            }
            active = false;
            OnKilled();
            TweenRunner.Remove(this);
        }

        // Kills the tween without a word when its target is a destroyed Unity object (DOTween's safe mode).
        internal bool TargetIsGone()
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            if (ReferenceEquals(unityTarget, null))
            {
                return false;
            }
            return unityTarget == null;
        }

        internal void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                TweenRunner.ReportCallbackError(e);
            }
        }

        internal void Invoke<T>(TweenCallback<T> callback, T value)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback(value);
            }
            catch (Exception e)
            {
                TweenRunner.ReportCallbackError(e);
            }
        }
    }
}
