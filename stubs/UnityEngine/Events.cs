// Stand-in for UnityEngine.Events (Unity is not here): a parameterless UnityEvent, as a Button's onClick.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction _call) { listeners.Add(_call); }
        public void RemoveListener(UnityAction _call) { listeners.Remove(_call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}
