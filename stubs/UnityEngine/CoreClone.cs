// Stand-in for Unity's Instantiate (Unity is not here): a deep clone whose references into the source tree point into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Instantiate(Object _original, Transform _parent, bool _worldStays, bool _placed, Vector3 _position, Quaternion _rotation)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(_original is GameObject) && !(_original is Component))
            {
                Object copy = _original is ScriptableObject ? ScriptableObject.CreateInstance(_original.GetType()) : _original.ShallowCopy();
                map[_original] = copy;
                CopyFields(_original, copy, map);
                copy.name = _original.name + "(Clone)";
                return copy;
            }
            GameObject source = _original as GameObject ?? ((Component)_original).m_GameObject;
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject clone = CloneTree(source, map, pairs);
            clone.name = source.name + "(Clone)";
            Transform t = clone.m_Transform;
            if (_placed)
            {
                t.Reparent(_parent, false);
                t.position = _position;
                t.rotation = _rotation;
            }
            else if (_parent == null || _worldStays)
            {
                t.m_LocalPosition = source.m_Transform.position;
                t.m_LocalRotation = source.m_Transform.rotation;
                t.m_LocalScale = _parent == null ? source.m_Transform.m_LocalScale : source.m_Transform.lossyScale;
                t.Reparent(_parent, true);
            }
            else
            {
                t.Reparent(_parent, false);
            }
            foreach ((Component from, Component to) in pairs)
            {
                CopyFields(from, to, map);
            }
            foreach ((Component _, Component to) in pairs)
            {
                if (!(to is Transform)) Lifecycle.Added(to, false);
            }
            return (Object)map[_original];
        }

        static GameObject CloneTree(GameObject _source, Dictionary<object, object> _map, List<(Component, Component)> _pairs)
        {
            GameObject go = new GameObject(_source.name) { tag = _source.tag, layer = _source.layer, hideFlags = _source.hideFlags };
            go.m_ActiveSelf = _source.m_ActiveSelf;
            _map[_source] = go;
            Transform st = _source.m_Transform;
            Transform t = st is RectTransform ? go.MakeRectTransform() : go.m_Transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            _map[st] = t;
            _pairs.Add((st, t));
            for (int i = 1; i < _source.m_Components.Count; i++)
            {
                Component c = _source.m_Components[i];
                Component copy = go.Attach(c.GetType());
                _map[c] = copy;
                _pairs.Add((c, copy));
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject childCopy = CloneTree(child.m_GameObject, _map, _pairs);
                childCopy.m_Transform.m_Parent = t;
                t.m_Children.Add(childCopy.m_Transform);
            }
            return go;
        }

        static void CopyFields(Object _from, Object _to, Dictionary<object, object> _map)
        {
            foreach (FieldInfo f in Serialization.CopiedFields(_from.GetType()))
            {
                f.SetValue(_to, CopyValue(f.GetValue(_from), _map));
            }
            _to.hideFlags = _from.hideFlags;
            if (_from is Behaviour b)
            {
                ((Behaviour)_to).m_Enabled = b.m_Enabled;
            }
        }

        // Objects of the source tree map to their clones, others stay; collections and plain objects are copied.
        static object CopyValue(object _value, Dictionary<object, object> _map)
        {
            switch (_value)
            {
                case null: return null;
                case Object o: return _map.TryGetValue(o, out object mapped) ? mapped : o;
                case string _: return _value;
                case Delegate _: return null;
            }
            Type t = _value.GetType();
            if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Assembly == Serialization.EngineAssembly))
            {
                return _value;
            }
            if (t.IsValueType)
            {
                foreach (FieldInfo f in Serialization.AllFields(t))
                {
                    f.SetValue(_value, CopyValue(f.GetValue(_value), _map));
                }
                return _value;
            }
            // A plain object that is already copied is reused, so two fields sharing one object
            // share its clone; Unity's serializer, without SerializeReference, gives each field
            // its own copy.
            if (_map.TryGetValue(_value, out object done))
            {
                return done;
            }
            switch (_value)
            {
                case Array array:
                    Array arrayCopy = (Array)array.Clone();
                    _map[_value] = arrayCopy;
                    Type et = t.GetElementType();
                    if (!et.IsPrimitive && !(et.IsValueType && et.Assembly == Serialization.EngineAssembly))
                    {
                        for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), _map), i);
                    }
                    return arrayCopy;
                case IDictionary dict:
                    IDictionary dictCopy = (IDictionary)Activator.CreateInstance(t);
                    _map[_value] = dictCopy;
                    foreach (DictionaryEntry e in dict) dictCopy[CopyValue(e.Key, _map)] = CopyValue(e.Value, _map);
                    return dictCopy;
                case IList list when t.IsGenericType:
                    IList listCopy = (IList)Activator.CreateInstance(t);
                    _map[_value] = listCopy;
                    foreach (object item in list)
                    {
                        if (!(item is Delegate)) listCopy.Add(CopyValue(item, _map));
                    }
                    return listCopy;
            }
            // Any other core-library reference, a HashSet or a Stack for one, is shared by source
            // and clone, whereas Unity, which does not serialize such types, leaves the clone with
            // what its constructor made.
            if (t.Assembly == typeof(object).Assembly)
            {
                return _value;
            }
            // MemberwiseClone carries every field of the plain object, non-serialized ones
            // included, into the clone, while Unity copies only serialized fields and leaves the
            // others as the constructor set them.
            object copy = s_MemberwiseClone.Invoke(_value, null);
            _map[_value] = copy;
            foreach (FieldInfo f in Serialization.AllFields(t))
            {
                f.SetValue(copy, CopyValue(f.GetValue(_value), _map));
            }
            return copy;
        }
    }
}
