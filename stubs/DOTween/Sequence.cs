// Stand-in for DOTween: a timeline that plays its child tweens and callbacks at their times.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;

namespace DG.Tweening
{
    /// <summary>
    /// Holds child tweens and callbacks at timeline times; going forward plays what is reached,
    /// firing callbacks only in Update mode, and going back rewinds children silently.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private const float Epsilon = 0.00001f;

        private sealed class Item
        {
            internal float start;
            internal Tween tween;
            internal TweenCallback callback;
            internal bool done;
        }

        private List<Item> items = new List<Item>();
        private float lastInsertTime;

        internal Sequence()
        {
            // Nothing here reads easeType, so a sequence's timeline runs linearly whatever SetEase
            // gives; DOTween eases the whole timeline.
            easeType = Ease.Linear;
            TweenRunner.Add(this);
        }

        /// <summary>
        /// No lock stops adding after the sequence has started, as DOTween's does, and items added
        /// then are not re-sorted by Startup.
        /// </summary>
        internal void InsertTween(float time, Tween tween)
        {
            if (tween == null || tween == this || tween.sequenceParent != null)
            {
                return;
            }
            tween.sequenceParent = this;
            TweenRunner.Remove(tween);
            items.Add(new Item { start = time, tween = tween });
            duration = Math.Max(duration, time + tween.FullDuration);
            lastInsertTime = time;
        }

        internal void AppendTween(Tween tween)
        {
            InsertTween(duration, tween);
        }

        internal void JoinTween(Tween tween)
        {
            InsertTween(lastInsertTime, tween);
        }

        internal void InsertCallbackAt(float time, TweenCallback callback)
        {
            items.Add(new Item { start = time, callback = callback });
            duration = Math.Max(duration, time);
            lastInsertTime = time;
        }

        internal void AppendCallbackAtEnd(TweenCallback callback)
        {
            InsertCallbackAt(duration, callback);
        }

        internal void AppendIntervalAtEnd(float interval)
        {
            lastInsertTime = duration;
            duration += interval;
        }

        internal override void Startup()
        {
            // Stable order by time, so that things at one time run in the order they were added.
            items = items.OrderBy(i => i.start).ToList();
        }

        internal override void ApplyLoopPosition(float position, float prevPosition, UpdateMode mode)
        {
            if (position >= prevPosition)
            {
                bool atEnd = position >= duration;
                foreach (Item item in items)
                {
                    if (item.done || item.start > position)
                    {
                        continue;
                    }
                    if (item.tween == null)
                    {
                        item.done = true;
                        if (mode == UpdateMode.Update)
                        {
                            Invoke(item.callback);
                        }
                    }
                    else
                    {
                        float full = item.tween.FullDuration;
                        float local = position - item.start;
                        if (atEnd || local >= full - Epsilon)
                        {
                            local = full;
                            item.done = true;
                        }
                        item.tween.GotoFromSequence(local, mode);
                    }
                    if (!active)
                    {
                        return;
                    }
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    Item item = items[i];
                    if (item.start > prevPosition)
                    {
                        continue;
                    }
                    if (item.tween == null)
                    {
                        if (position < item.start)
                        {
                            item.done = false;
                        }
                        continue;
                    }
                    float local = Math.Max(0f, position - item.start);
                    if (local < item.tween.FullDuration)
                    {
                        item.done = false;
                    }
                    item.tween.GotoFromSequence(local, UpdateMode.Goto);
                }
            }
        }

        internal override void ResetForNewLoop()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Item item = items[i];
                if (item.tween != null)
                {
                    item.tween.Rewind();
                }
                item.done = false;
            }
        }

        internal override void OnKilled()
        {
            foreach (Item item in items)
            {
                if (item.tween != null)
                {
                    item.tween.active = false;
                    item.tween.OnKilled();
                }
            }
        }
    }
}
