// Stand-in for UnityEngine's Component, Behaviour and ScriptableObject (Unity is not here).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnableCalled;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.m_Transform;

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public bool CompareTag(string _tag) => m_GameObject.CompareTag(_tag);
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type _type) => m_GameObject.GetComponent(_type);
        public T GetComponentInChildren<T>(bool _includeInactive = false) => m_GameObject.GetComponentInChildren<T>(_includeInactive);
        public T[] GetComponentsInChildren<T>(bool _includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(_includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

        // Called once the component sits on its GameObject, before any message.
        internal virtual void OnAttached()
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    Lifecycle.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject.activeInHierarchy;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        /// <summary>
        /// This only runs the constructor, whereas Unity's CreateInstance also sends Awake and
        /// OnEnable to the new ScriptableObject.
        /// </summary>
        public static ScriptableObject CreateInstance(Type _type) => (ScriptableObject)Activator.CreateInstance(_type, true);
    }
}
