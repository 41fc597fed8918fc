// Stand-in for Unity's script messages (Unity is not here): methods found by name on the runtime type, cached,
// private and inherited included; an exception in one is logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type _type, string _name, int _parameters)
        {
            if (s_Cache.TryGetValue((_type, _name, _parameters), out MethodInfo found))
            {
                return found;
            }
            for (Type t = _type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == _name && m.GetParameters().Length == _parameters && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_Cache[(_type, _name, _parameters)] = found;
            return found;
        }

        // Calls the message if the type has it; an IEnumerator result (Start as a coroutine) runs as a coroutine.
        internal static void Send(Component _target, string _name, params object[] _args)
        {
            MethodInfo m = Find(_target.GetType(), _name, _args.Length);
            if (m == null)
            {
                return;
            }
            object result = Call(_target, m, _args);
            if (result is IEnumerator routine)
            {
                ((MonoBehaviour)_target).StartCoroutine(routine);
            }
        }

        internal static object Call(object _target, MethodInfo _method, object[] _args)
        {
            try
            {
                return _method.Invoke(_target, _args.Length == 0 ? null : _args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static bool Has(Component _target, string _name) => Find(_target.GetType(), _name, 0) != null;
    }
}
