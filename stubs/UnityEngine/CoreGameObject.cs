// Stand-in for UnityEngine's GameObject (Unity is not here): a named node holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_Prefab;
        internal bool m_ActiveSelf = true;

        /// <summary>
        /// Any string is accepted as a tag in this stub, whereas Unity refuses to set a tag that is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string _name)
        {
            name = _name;
            m_Transform = new Transform { m_GameObject = this };
            m_Components.Add(m_Transform);
            Engine.s_Objects.Add(this);
        }

        public GameObject(string _name, params Type[] _components) : this(_name)
        {
            foreach (Type t in _components)
            {
                AddComponent(t);
            }
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);

        // An asset (a prefab or a part of one): no lifecycle, not found, not updated.
        internal bool IsPrefab => m_Transform.root.m_GameObject.m_Prefab;

        public void SetActive(bool _value)
        {
            if (m_ActiveSelf == _value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = _value;
            Lifecycle.ActiveChanged(this, was);
        }

        public bool CompareTag(string _tag) => tag == _tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type _type)
        {
            if (typeof(Transform).IsAssignableFrom(_type))
            {
                return _type == typeof(RectTransform) ? MakeRectTransform() : m_Transform;
            }
            foreach (RequireComponent req in _type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t == typeof(RectTransform))
                    {
                        MakeRectTransform();
                    }
                    else if (t != null && !t.IsAbstract && GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            Component c = Attach(_type);
            Lifecycle.Added(c, true);
            return c;
        }

        // A new component of that type on this object, before any lifecycle message.
        internal Component Attach(Type _type)
        {
            Component c = (Component)Activator.CreateInstance(_type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.s_Components.Add(c);
            c.OnAttached();
            return c;
        }

        // The Transform becomes a RectTransform in place: same parent, children and values.
        internal RectTransform MakeRectTransform()
        {
            if (m_Transform is RectTransform rect)
            {
                return rect;
            }
            Transform old = m_Transform;
            rect = new RectTransform
            {
                m_GameObject = this,
                m_LocalPosition = old.m_LocalPosition,
                m_LocalRotation = old.m_LocalRotation,
                m_LocalScale = old.m_LocalScale,
                m_Parent = old.m_Parent
            };
            rect.m_Children.AddRange(old.m_Children);
            foreach (Transform child in rect.m_Children)
            {
                child.m_Parent = rect;
            }
            if (old.m_Parent != null)
            {
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rect;
            }
            m_Components[0] = rect;
            m_Transform = rect;
            return rect;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type _type)
        {
            foreach (Component c in m_Components)
            {
                if (_type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool _includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(_includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool _includeInactive = false)
        {
            List<T> result = new List<T>();
            Collect(this, _includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(GameObject _go, bool _includeInactive, List<T> _result)
        {
            if (!_includeInactive && !_go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in _go.m_Components)
            {
                if (c is T t)
                {
                    _result.Add(t);
                }
            }
            foreach (Transform child in _go.m_Transform.m_Children)
            {
                Collect(child.m_GameObject, _includeInactive, _result);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (t.m_GameObject.activeInHierarchy && t.m_GameObject.GetComponent(typeof(T)) is T found)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string _tag)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject go in Engine.s_Objects)
            {
                if (!go.m_Destroyed && go.tag == _tag && go.activeInHierarchy && !go.IsPrefab)
                {
                    result.Add(go);
                }
            }
            return result.ToArray();
        }
    }
}
