// Stand-in for what a scene with blank art holds (Unity is not here): while Engine.BeginScene is on, a project
// component's null serialized fields of engine types get blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class SceneFill
    {
        internal static void Fill(Component _c)
        {
            FillFields(_c, _c, 0);
        }

        // an asset read from data: what Unity's deserialization never leaves null (strings, lists, plain classes)
        internal static void FillAsset(object _target, int _depth = 0)
        {
            FillFields(_target, null, _depth);
            foreach (FieldInfo f in Serialization.SerializedFields(_target.GetType()))
            {
                object value = f.GetValue(_target);
                IEnumerable<object> items = value is System.Collections.IList list ? list.Cast<object>() : new[] { value };
                foreach (object item in items)
                {
                    // Unity's serialization goes into nested plain classes up to a depth of 10,
                    // whereas filling stops at 8 here.
                    if (_depth < 8 && item != null && item.GetType().IsClass && !(item is string) && !(item is Object) && !(item is System.Collections.IList))
                        FillAsset(item, _depth + 1);
                }
            }
        }

        static void FillFields(object _target, Component _owner, int _depth)
        {
            foreach (FieldInfo f in Serialization.SerializedFields(_target.GetType()))
            {
                if (f.GetValue(_target) == null)
                {
                    object blank = Blank(f.FieldType, f.Name, _owner, _depth);
                    if (blank != null) f.SetValue(_target, blank);
                }
            }
        }

        // _owner is null inside nested plain objects: no engine objects are made there.
        static object Blank(Type _t, string _name, Component _owner, int _depth)
        {
            if (_t == typeof(string))
            {
                return "";
            }
            if (_t.IsArray)
            {
                return Array.CreateInstance(_t.GetElementType(), 0);
            }
            if (Serialization.ElementType(_t) != null)
            {
                return Activator.CreateInstance(_t);
            }
            if (_t == typeof(AnimationCurve))
            {
                return AnimationCurve.Linear(0f, 0f, 1f, 1f);
            }
            // In Unity an unassigned engine reference stays null. Here, for a scene component, it
            // becomes a placeholder, so a check such as if (field) passes where Unity's would
            // fail.
            if (typeof(Object).IsAssignableFrom(_t))
            {
                if (_owner == null || _t.Assembly != Serialization.EngineAssembly || _t.IsAbstract)
                {
                    return null;
                }
                if (_t == typeof(GameObject))
                {
                    return Child(_owner, _name);
                }
                if (typeof(Component).IsAssignableFrom(_t))
                {
                    GameObject child = Child(_owner, _name);
                    Component placeholder = _t == typeof(Transform) ? child.transform : child.AddComponent(_t);
                    if (placeholder is Renderer renderer) renderer.sharedMaterial = new Material((Shader)null) { name = _name };
                    return placeholder;
                }
                Object blank = NewBlank(_t);
                if (blank != null) blank.name = _name;
                return blank;
            }
            if (_t.IsClass && !_t.IsAbstract && _depth < 8 && _t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
            {
                object plain = Activator.CreateInstance(_t, true);
                FillFields(plain, null, _depth + 1);
                return plain;
            }
            return null;
        }

        static GameObject Child(Component _owner, string _name)
        {
            GameObject child = new GameObject(_name);
            child.transform.SetParent(_owner.transform, false);
            return child;
        }

        // A blank engine asset (Material, Sprite, AudioClip, ...): its plainest constructor that works.
        static Object NewBlank(Type _t)
        {
            IEnumerable<ConstructorInfo> ctors = _t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderBy(_c => _c.GetParameters().Length);
            foreach (ConstructorInfo ctor in ctors)
            {
                try
                {
                    return (Object)ctor.Invoke(ctor.GetParameters().Select(_p => _p.ParameterType.IsValueType ? Activator.CreateInstance(_p.ParameterType) : null).ToArray());
                }
                catch (TargetInvocationException)
                {
                }
            }
            return null;
        }
    }
}
