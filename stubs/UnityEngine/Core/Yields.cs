// Stand-in for UnityEngine: what a coroutine may yield (Coroutine, waits, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
        internal bool m_Done;
        internal Coroutines.WaitKind m_Wait;
        internal object m_WaitObject;
        internal float m_WaitUntil;
        internal int m_WaitFrame;
        internal long m_WaitTick;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Unity's CustomYieldInstruction implements IEnumerator, with MoveNext returning keepWaiting.
    /// This one does not, so it cannot be stepped through as an enumerator.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_Until;

        public WaitForSecondsRealtime(float time)
        {
            m_Until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < m_Until; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    // An operation that finishes later; coroutines yielding it resume once isDone.
    // Subclasses either override isDone/progress or call SetProgress/SetDone.
    public class AsyncOperation : YieldInstruction
    {
        private bool m_Done;
        private float m_Progress;
        private Action<AsyncOperation> m_Completed;

        public virtual bool isDone
        {
            get { return m_Done; }
        }

        public virtual float progress
        {
            get { return m_Done ? 1f : m_Progress; }
        }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value?.Invoke(this);
                    return;
                }
                m_Completed += value;
            }
            remove
            {
                m_Completed -= value;
            }
        }

        protected internal void SetProgress(float value)
        {
            m_Progress = value;
        }

        protected internal void SetDone()
        {
            if (m_Done)
            {
                return;
            }
            m_Done = true;
            m_Progress = 1f;
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            handlers?.Invoke(this);
        }
    }
}
