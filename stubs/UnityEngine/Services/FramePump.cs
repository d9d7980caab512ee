// Stand-in for UnityEngine: finishes background work (web requests, async bundle loads) on the main thread, once per frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Each pending step is tried once a frame (at Engine.FrameUpdated, after Update and the coroutines), from the
    // frame after the one it was added in, until it reports that it is finished: a result is never seen by scripts
    // in the frame that asked for it. (A step added before Engine.Reset restarted the clock runs on the next frame.)
    internal static class FramePump
    {
        private sealed class Step
        {
            public Func<bool> Run;
            public int Frame;
        }

        private static readonly object Sync = new object();
        private static readonly List<Step> s_Pending = new List<Step>();
        private static bool s_Hooked;

        public static void Add(Func<bool> step)
        {
            lock (Sync)
            {
                if (!s_Hooked)
                {
                    Engine.FrameUpdated += Run;
                    s_Hooked = true;
                }
                s_Pending.Add(new Step { Run = step, Frame = Time.frameCount });
            }
        }

        private static void Run(float deltaTime)
        {
            Step[] steps;
            lock (Sync)
            {
                steps = s_Pending.ToArray();
            }
            foreach (Step step in steps)
            {
                if (step.Frame == Time.frameCount)
                {
                    continue;
                }
                bool finished;
                try
                {
                    finished = step.Run();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    finished = true;
                }
                if (finished)
                {
                    lock (Sync)
                    {
                        s_Pending.Remove(step);
                    }
                }
            }
        }
    }
}
