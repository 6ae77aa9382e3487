// Stand-in for the Unity engine's API (UnityEngine.Coroutine and what a coroutine waits on: YieldInstruction, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation).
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
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    /// <summary>
    /// Unlike Unity's AsyncOperation, this one has no completed event and no priority.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal AsyncOperation()
        {
        }

        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
        }
    }

    // A running coroutine: a stack of nested enumerators and what the top one waits on.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        private float m_resumeAt;
        private int m_frame;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            m_owner = owner;
            m_root = root;
            m_stack.Push(root);
        }

        // Ready to go on in the coroutine phase of this frame (never in the frame it yielded).
        internal bool Ready
        {
            get
            {
                if (m_done || m_frame >= Time.frameCount)
                {
                    return false;
                }
                switch (m_wait)
                {
                    case WaitForSeconds _:
                        return Time.time >= m_resumeAt;
                    case WaitForEndOfFrame _:
                        return false;
                    case AsyncOperation op:
                        return op.isDone;
                    case Coroutine c:
                        return c.m_done;
                    default:
                        return true;
                }
            }
        }

        internal void Step()
        {
            m_frame = Time.frameCount;
            m_wait = null;
            while (!m_done && m_stack.Count > 0)
            {
                IEnumerator top = m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, m_owner);
                    Stop();
                    return;
                }
                if (m_done)
                {
                    return;
                }
                if (!moved)
                {
                    m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator inner)
                {
                    m_stack.Push(inner);
                    continue;
                }
                m_wait = y;
                if (y is WaitForSeconds w)
                {
                    m_resumeAt = Time.time + w.m_Seconds;
                }
                return;
            }
            m_done = true;
        }

        internal void Stop()
        {
            m_done = true;
            m_stack.Clear();
        }
    }
}
