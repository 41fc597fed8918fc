// Stand-in for UnityEngine's Coroutine and yield instructions (Unity is not here): stepped by the Engine's loop.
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

        public WaitForSeconds(float _seconds)
        {
            m_Seconds = _seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        double m_WaitUntil;
        int m_ReadyFrame;
        bool m_AtEndOfFrame;

        // Runs at once to the first yield; null when the object is inactive, as in Unity.
        internal static Coroutine Start(MonoBehaviour _owner, IEnumerator _routine, string _methodName)
        {
            if (!_owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + _owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = _owner, m_Routine = _routine, m_MethodName = _methodName };
            c.m_Stack.Push(_routine);
            Engine.s_Coroutines.Add(c);
            c.Step();
            return c;
        }

        // Advances until the routine waits on something or ends; a yielded IEnumerator runs as a child first.
        internal void Step()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_Done = true;
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    m_Done = m_Stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = top.Current;
                m_AtEndOfFrame = m_Wait is WaitForEndOfFrame;
                bool thisFrame = m_AtEndOfFrame && Engine.s_Phase != Engine.Phase.Outside && Engine.s_Phase < Engine.Phase.EndOfFrame;
                m_ReadyFrame = thisFrame ? Time.frameCount : Time.frameCount + 1;
                if (m_Wait is WaitForSeconds w)
                {
                    m_WaitUntil = Time.s_Time + w.m_Seconds;
                }
                return;
            }
        }

        internal bool IsReady(bool _endOfFrame)
        {
            if (m_Done || _endOfFrame != m_AtEndOfFrame || Time.frameCount < m_ReadyFrame)
            {
                return false;
            }
            switch (m_Wait)
            {
                case WaitForSeconds _: return Time.s_Time >= m_WaitUntil - 1e-5;
                case Coroutine c: return c.m_Done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }
    }
}
