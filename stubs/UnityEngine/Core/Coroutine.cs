// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Waits while keepWaiting is true; as in the engine it is itself an IEnumerator.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int m_frame = Time.frameCount;
        internal Action m_complete;
        bool m_isDone;

        public bool isDone { get { return m_isDone; } }
        public float progress { get { return m_isDone ? 1f : 0.9f; } }

        internal AsyncOperation()
        {
            EngineLoop.s_pendingOps.Add(this);
        }

        /// <summary>Called by the frame loop on a later frame than the one that started it.</summary>
        internal void Complete()
        {
            m_complete?.Invoke();
            m_isDone = true;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;

        public Object asset { get { return m_asset; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal readonly MonoBehaviour m_owner;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_wait;
        int m_yieldFrame;
        bool m_yieldAtEnd;
        double m_resumeAt;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal void Stop()
        {
            m_done = true;
            s_running.Remove(this);
        }

        /// <summary>Whether the current wait is over, checked in the coroutine pass or at the end of the frame.</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (m_wait is WaitForEndOfFrame)
                return endOfFrame && (Time.frameCount > m_yieldFrame || !m_yieldAtEnd);
            if (endOfFrame)
                return false;
            if (m_wait is Coroutine co)
                return co.m_done;
            if (m_wait is AsyncOperation op)
                return op.isDone;
            if (Time.frameCount <= m_yieldFrame)
                return false;
            return !(m_wait is WaitForSeconds) || Time.s_time + 1e-5 >= m_resumeAt;
        }

        /// <summary>Runs the routine (and nested routines) to the next yield.</summary>
        internal void Advance()
        {
            while (!m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0)
                    {
                        Stop();
                        // A routine waiting on this one resumes at once, as in the engine.
                        foreach (Coroutine waiter in s_running.ToArray())
                        {
                            if (waiter.m_wait == this && !waiter.m_done)
                                waiter.Advance();
                        }
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_stack.Push(nested);
                    continue;
                }
                m_wait = current;
                m_yieldFrame = Time.frameCount;
                m_yieldAtEnd = EngineLoop.s_atEndOfFrame;
                if (current is WaitForSeconds w)
                    m_resumeAt = Time.s_time + w.m_seconds;
                return;
            }
        }

        /// <summary>One pass over the running coroutines; those started during the pass wait for the next one.</summary>
        internal static void Step(bool endOfFrame)
        {
            foreach (Coroutine co in s_running.ToArray())
            {
                if (co.m_done)
                    continue;
                if (!co.m_owner || !co.m_owner.gameObject.activeInHierarchy)
                {
                    co.Stop();
                    continue;
                }
                if (co.Ready(endOfFrame))
                    co.Advance();
            }
        }
    }
}
