// Stand-in for UnityEngine: the coroutine scheduler and MonoBehaviour.Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Coroutines
    {
        internal enum WaitKind
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Custom,
            Routine,
            Async
        }

        private static readonly List<Coroutine> s_Running = new List<Coroutine>();
        // Advances at each phase of the frame, so that a wait only ends in a later phase than the one that began it.
        private static long s_Tick;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Root = routine;
            c.m_MethodName = methodName;
            c.m_Stack.Add(routine);
            s_Running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_Running)
            {
                if (!c.m_Done && ReferenceEquals(c.m_Owner, owner) && match(c))
                {
                    Finish(c);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            Stop(owner, c => true);
        }

        private static void Finish(Coroutine c)
        {
            c.m_Done = true;
            c.m_Stack.Clear();
            c.m_WaitObject = null;
        }

        // Runs the coroutine until its next yield (or its end) and records what it waits for.
        private static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.IsLive)
                {
                    Finish(c);
                    return;
                }
                IEnumerator top = c.m_Stack[c.m_Stack.Count - 1];
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogExceptionInternal(e);
                    Finish(c);
                    return;
                }
                if (c.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    c.m_Stack.RemoveAt(c.m_Stack.Count - 1);
                    if (c.m_Stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                c.m_WaitObject = y;
                c.m_WaitFrame = Time.frameCount;
                c.m_WaitTick = s_Tick;
                if (y == null)
                {
                    c.m_Wait = WaitKind.NextFrame;
                }
                else if (y is WaitForSeconds)
                {
                    c.m_Wait = WaitKind.Seconds;
                    c.m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    c.m_Wait = WaitKind.EndOfFrame;
                }
                else if (y is CustomYieldInstruction)
                {
                    if (!KeepWaiting((CustomYieldInstruction)y, c))
                    {
                        continue;
                    }
                    c.m_Wait = WaitKind.Custom;
                }
                else if (y is Coroutine)
                {
                    if (((Coroutine)y).m_Done)
                    {
                        continue;
                    }
                    c.m_Wait = WaitKind.Routine;
                }
                else if (y is AsyncOperation)
                {
                    if (((AsyncOperation)y).isDone)
                    {
                        continue;
                    }
                    c.m_Wait = WaitKind.Async;
                }
                else if (y is IEnumerator)
                {
                    c.m_Stack.Add((IEnumerator)y);
                    continue;
                }
                else
                {
                    c.m_Wait = WaitKind.NextFrame;
                }
                return;
            }
        }

        private static bool KeepWaiting(CustomYieldInstruction y, Coroutine c)
        {
            try
            {
                return y.keepWaiting;
            }
            catch (Exception e)
            {
                Debug.LogExceptionInternal(e);
                Finish(c);
                return true;
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            switch (c.m_Wait)
            {
                case WaitKind.EndOfFrame:
                    return endOfFrame && c.m_WaitTick < s_Tick;
                case WaitKind.NextFrame:
                    return !endOfFrame && c.m_WaitFrame < Time.frameCount;
                case WaitKind.Seconds:
                    return !endOfFrame && c.m_WaitFrame < Time.frameCount && Time.time >= c.m_WaitUntil;
                case WaitKind.Custom:
                    return !endOfFrame && c.m_WaitTick < s_Tick && !KeepWaiting((CustomYieldInstruction)c.m_WaitObject, c);
                case WaitKind.Routine:
                    return !endOfFrame && ((Coroutine)c.m_WaitObject).m_Done;
                case WaitKind.Async:
                    return !endOfFrame && ((AsyncOperation)c.m_WaitObject).isDone;
            }
            return false;
        }

        // One pass over the running coroutines: after Update (endOfFrame false) or at the end of the frame.
        internal static void Run(bool endOfFrame)
        {
            s_Tick++;
            List<Coroutine> snapshot = new List<Coroutine>(s_Running);
            foreach (Coroutine c in snapshot)
            {
                if (c.m_Done)
                {
                    continue;
                }
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.IsLive)
                {
                    Finish(c);
                    continue;
                }
                if (Ready(c, endOfFrame) && !c.m_Done)
                {
                    Step(c);
                }
            }
            s_Running.RemoveAll(c => c.m_Done);
        }

        internal static void Reset()
        {
            foreach (Coroutine c in s_Running)
            {
                Finish(c);
            }
            s_Running.Clear();
            s_Tick = 0;
        }
    }

    internal sealed class InvokeEntry
    {
        internal string Name;
        internal MethodInfo Method;
        internal float Due;
        internal float Rate;
        internal bool Cancelled;
    }

    internal static class Invokes
    {
        private static readonly List<MonoBehaviour> s_Owners = new List<MonoBehaviour>();

        internal static void Add(MonoBehaviour owner, string name, float delay, float rate)
        {
            MethodInfo m = Messages.FindMethod(owner.GetType(), name);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            InvokeEntry e = new InvokeEntry();
            e.Name = name;
            e.Method = m;
            e.Due = Time.time + Math.Max(0f, delay);
            e.Rate = rate;
            if (owner.m_Invokes == null)
            {
                owner.m_Invokes = new List<InvokeEntry>();
            }
            owner.m_Invokes.Add(e);
            if (!s_Owners.Contains(owner))
            {
                s_Owners.Add(owner);
            }
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            if (owner.m_Invokes == null)
            {
                return;
            }
            foreach (InvokeEntry e in owner.m_Invokes)
            {
                if (e.Name == name)
                {
                    e.Cancelled = true;
                }
            }
            owner.m_Invokes.RemoveAll(e => e.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            if (owner.m_Invokes == null)
            {
                return false;
            }
            foreach (InvokeEntry e in owner.m_Invokes)
            {
                if (!e.Cancelled && e.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        // Calls the invokes whose time came (at most once per frame each), on live objects.
        internal static void Run()
        {
            foreach (MonoBehaviour owner in new List<MonoBehaviour>(s_Owners))
            {
                if (owner.m_Destroyed || owner.m_Invokes == null || owner.m_Invokes.Count == 0)
                {
                    s_Owners.Remove(owner);
                    continue;
                }
                if (!owner.m_GameObject.IsLive)
                {
                    continue;
                }
                foreach (InvokeEntry e in new List<InvokeEntry>(owner.m_Invokes))
                {
                    if (e.Cancelled || Time.time < e.Due)
                    {
                        continue;
                    }
                    if (e.Rate > 0f)
                    {
                        e.Due += e.Rate;
                    }
                    else
                    {
                        e.Cancelled = true;
                        owner.m_Invokes.Remove(e);
                    }
                    Messages.Call(e.Method, owner, null);
                    if (owner.m_Destroyed || owner.m_Invokes == null)
                    {
                        break;
                    }
                }
            }
        }

        internal static void Reset()
        {
            s_Owners.Clear();
        }
    }
}
