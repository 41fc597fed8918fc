// Stand-in for Unity's serialization rules (Unity is not here): which fields a scene, Instantiate and JsonUtility carry.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_Serialized = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_Copied = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_All = new Dictionary<Type, FieldInfo[]>();

        static bool IsRoot(Type _t)
        {
            return _t == null || _t == typeof(Object) || _t == typeof(Component) || _t == typeof(Behaviour) || _t == typeof(MonoBehaviour)
                || _t == typeof(ScriptableObject) || _t == typeof(Transform) || _t.Assembly == typeof(object).Assembly;
        }

        // Public or [SerializeField], not static, readonly or [NonSerialized], of a type Unity serializes; base class fields first.
        internal static FieldInfo[] SerializedFields(Type _type)
        {
            return Cached(s_Serialized, _type, IsSerialized);
        }

        // What Instantiate copies: the serialized fields of the project's classes, every field but delegates of the engine's.
        internal static FieldInfo[] CopiedFields(Type _type)
        {
            return Cached(s_Copied, _type, _f => _f.DeclaringType.Assembly == EngineAssembly ? !typeof(Delegate).IsAssignableFrom(_f.FieldType) : IsSerialized(_f));
        }

        static bool IsSerialized(FieldInfo _f)
        {
            return (_f.IsPublic || _f.IsDefined(typeof(SerializeField), false)) && !_f.IsInitOnly && !_f.IsDefined(typeof(NonSerializedAttribute), false)
                && IsSerializableType(_f.FieldType);
        }

        internal static FieldInfo[] AllFields(Type _type)
        {
            if (!s_All.TryGetValue(_type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = _type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(Declared));
                }
                s_All[_type] = fields = list.ToArray();
            }
            return fields;
        }

        static FieldInfo[] Cached(Dictionary<Type, FieldInfo[]> _cache, Type _type, Func<FieldInfo, bool> _keep)
        {
            if (!_cache.TryGetValue(_type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = _type; !IsRoot(t); t = t.BaseType)
                {
                    List<FieldInfo> level = new List<FieldInfo>();
                    foreach (FieldInfo f in t.GetFields(Declared))
                    {
                        if (_keep(f)) level.Add(f);
                    }
                    list.InsertRange(0, level);
                }
                _cache[_type] = fields = list.ToArray();
            }
            return fields;
        }

        internal static Type ElementType(Type _t)
        {
            if (_t.IsArray)
            {
                return _t.GetArrayRank() == 1 ? _t.GetElementType() : null;
            }
            return _t.IsGenericType && _t.GetGenericTypeDefinition() == typeof(List<>) ? _t.GetGenericArguments()[0] : null;
        }

        internal static bool IsSerializableType(Type _t)
        {
            Type element = ElementType(_t);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializableType(element);
            }
            return _t.IsPrimitive || _t.IsEnum || _t == typeof(string) || typeof(Object).IsAssignableFrom(_t)
                || (!_t.IsAbstract && !_t.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(_t) && _t.IsDefined(typeof(SerializableAttribute), false)
                    && _t.Assembly != typeof(object).Assembly);
        }
    }
}
