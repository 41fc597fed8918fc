// Stand-in for Unity's object lifecycle (Unity is not here): Awake/OnEnable/OnDisable/OnDestroy at the moments Unity sends them.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        // A component just added: queued while a scene loads, else woken at once if its object is active.
        internal static void Added(Component _c, bool _fillScene)
        {
            if (Engine.s_Loading)
            {
                if (_fillScene && _c.GetType().Assembly != Serialization.EngineAssembly)
                {
                    SceneFill.Fill(_c);
                }
                Engine.s_SceneQueue.Add(_c);
            }
            else
            {
                Activate(_c);
            }
        }

        // Awake once, then OnEnable if enabled; nothing for inactive objects, prefabs or while a scene loads.
        internal static void Activate(Component _c)
        {
            if (_c.m_Destroyed || Engine.s_Loading || !_c.m_GameObject.activeInHierarchy || _c.m_GameObject.IsPrefab)
            {
                return;
            }
            if (!_c.m_Awoken)
            {
                _c.m_Awoken = true;
                Messages.Send(_c, "Awake");
            }
            if (!_c.m_EnableCalled && !_c.m_Destroyed && _c.m_GameObject.activeInHierarchy && (!(_c is Behaviour b) || b.m_Enabled))
            {
                _c.m_EnableCalled = true;
                Messages.Send(_c, "OnEnable");
            }
        }

        static void Deactivate(Component _c)
        {
            if (_c.m_EnableCalled)
            {
                _c.m_EnableCalled = false;
                Messages.Send(_c, "OnDisable");
            }
            if (_c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
            }
        }

        internal static void EnabledChanged(Behaviour _b)
        {
            if (_b.m_GameObject == null)
            {
                return;
            }
            if (_b.m_Enabled)
            {
                if (_b.m_Awoken) Activate(_b);
            }
            else if (_b.m_EnableCalled)
            {
                _b.m_EnableCalled = false;
                Messages.Send(_b, "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject _go, bool _wasActive)
        {
            bool now = _go.activeInHierarchy;
            if (now != _wasActive)
            {
                Propagate(_go, now);
            }
        }

        static void Propagate(GameObject _go, bool _active)
        {
            foreach (Component c in _go.m_Components.ToArray())
            {
                if (_active) Activate(c);
                else Deactivate(c);
            }
            foreach (Transform child in _go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    Propagate(child.m_GameObject, _active);
                }
            }
        }

        static void CollectTree(GameObject _go, List<GameObject> _into)
        {
            _into.Add(_go);
            foreach (Transform child in _go.m_Transform.m_Children)
            {
                CollectTree(child.m_GameObject, _into);
            }
        }

        // OnDisable then OnDestroy (children too), then the object is null and out of its parent.
        internal static void DestroyNow(Object _obj)
        {
            if (_obj.m_Destroyed)
            {
                return;
            }
            if (_obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components.ToArray()) Deactivate(c);
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        if (c.m_Awoken) Messages.Send(c, "OnDestroy");
                    }
                }
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
                foreach (GameObject g in tree)
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components) c.m_Destroyed = true;
                }
            }
            else if (_obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (_obj is Component comp)
            {
                Deactivate(comp);
                if (comp.m_Awoken) Messages.Send(comp, "OnDestroy");
                comp.m_GameObject.m_Components.Remove(comp);
                comp.m_Destroyed = true;
            }
            else
            {
                _obj.m_Destroyed = true;
            }
        }
    }
}
