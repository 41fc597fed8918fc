// Stand-in for UnityEngine's MonoBehaviour (Unity is not here): coroutines and Invoke run by the Engine's loop.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Starts even on an inactive object here; Unity refuses there, logs an error and returns
        /// null.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator _routine) => Coroutine.Start(this, _routine, null);

        public Coroutine StartCoroutine(string _methodName) => StartCoroutine(_methodName, null);

        public Coroutine StartCoroutine(string _methodName, object _value)
        {
            MethodInfo method = Messages.Find(GetType(), _methodName, _value == null ? 0 : 1);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + _methodName + "' couldn't be started!");
                return null;
            }
            return Coroutine.Start(this, (IEnumerator)method.Invoke(this, _value == null ? null : new[] { _value }), _methodName);
        }

        public void StopCoroutine(IEnumerator _routine)
        {
            foreach (Coroutine c in Engine.s_Coroutines)
            {
                if (c.m_Owner == this && c.m_Routine == _routine) c.m_Done = true;
            }
        }

        public void StopCoroutine(Coroutine _routine)
        {
            if (_routine != null && _routine.m_Owner == this) _routine.m_Done = true;
        }

        public void StopCoroutine(string _methodName)
        {
            foreach (Coroutine c in Engine.s_Coroutines)
            {
                if (c.m_Owner == this && c.m_MethodName == _methodName) c.m_Done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.s_Coroutines)
            {
                if (c.m_Owner == this) c.m_Done = true;
            }
        }

        // Fires after _time seconds of scaled time, even on an inactive object; not once destroyed.
        public void Invoke(string _methodName, float _time)
        {
            Engine.s_Invokes.Add(new Engine.InvokeCall { m_Owner = this, m_Method = _methodName, m_Due = Time.s_Time + _time });
        }

        public void CancelInvoke()
        {
            Engine.s_Invokes.RemoveAll(_i => _i.m_Owner == this);
        }

        public void CancelInvoke(string _methodName)
        {
            Engine.s_Invokes.RemoveAll(_i => _i.m_Owner == this && _i.m_Method == _methodName);
        }
    }
}
