// Stand-in for UnityEngine.Object (Unity is not here): names, ids, destroyed-is-null, Instantiate and Destroy.
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        /// <summary>
        /// Unity's HideFlags also has HideInHierarchy, HideInInspector, DontSave and its other
        /// single flags, while only these two values exist here.
        /// </summary>
        None = 0,
        HideAndDontSave = 61
    }

    public class Object
    {
        static int s_NextId;

        internal int m_InstanceId = ++s_NextId;
        internal bool m_Destroyed;
        internal bool m_DestroyPending;
        string m_Name = "";

        public HideFlags hideFlags { get; set; }

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>
        /// Unity's Equals treats a destroyed object as equal to null, just as == does. This
        /// compares references only, so a destroyed object's Equals(null) is false here.
        /// </summary>
        public override bool Equals(object _other) => ReferenceEquals(this, _other);

        public override int GetHashCode() => m_InstanceId;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object _a, Object _b)
        {
            bool aNull = (object)_a == null || _a.m_Destroyed;
            bool bNull = (object)_b == null || _b.m_Destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b) => !(_a == _b);

        public static implicit operator bool(Object _o) => _o != null;

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceId = ++s_NextId;
            return copy;
        }

        public static T Instantiate<T>(T _original) where T : Object
        {
            return (T)Cloner.Instantiate(_original, null, false, false, default, default);
        }

        public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation) where T : Object
        {
            return (T)Cloner.Instantiate(_original, null, false, true, _position, _rotation);
        }

        public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation, Transform _parent) where T : Object
        {
            return (T)Cloner.Instantiate(_original, _parent, false, true, _position, _rotation);
        }

        public static T Instantiate<T>(T _original, Transform _parent) where T : Object
        {
            return (T)Cloner.Instantiate(_original, _parent, false, false, default, default);
        }

        public static T Instantiate<T>(T _original, Transform _parent, bool _instantiateInWorldSpace) where T : Object
        {
            return (T)Cloner.Instantiate(_original, _parent, _instantiateInWorldSpace, false, default, default);
        }

        // Deferred to the end of the frame (or _t seconds of scaled time later).
        public static void Destroy(Object _obj, float _t = 0f)
        {
            if (_obj == null || _obj.m_DestroyPending)
            {
                return;
            }
            _obj.m_DestroyPending = true;
            Engine.s_Destroys.Add((_obj, Time.s_Time + _t));
        }

        public static void DestroyImmediate(Object _obj)
        {
            if (_obj != null)
            {
                Lifecycle.DestroyNow(_obj);
            }
        }

        public static Object FindObjectOfType(Type _type)
        {
            foreach (Component c in Engine.s_Components)
            {
                if (!c.m_Destroyed && _type.IsInstanceOfType(c) && c.m_GameObject.activeInHierarchy && !c.m_GameObject.IsPrefab)
                {
                    return c;
                }
            }
            return null;
        }
    }
}
