// Stand-in for UnityEngine's Transform and RectTransform (Unity is not here): local TRS in a parent/child tree,
// world values computed through the parents.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value.normalized; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        /// <summary>
        /// This is the component-wise product of the local scales, ignoring rotation. Unity derives
        /// lossyScale from the world matrix, so under a rotated, non-uniformly scaled parent the
        /// two differ. For example, with a parent scale of (2,1,1) and the child turned 90° about
        /// z, Unity gives about (1,2,1) and this gives (2,1,1).
        /// </summary>
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 TransformPoint(Vector3 _position) => localToWorldMatrix.MultiplyPoint3x4(_position);

        public Transform root => m_Parent == null ? this : m_Parent.root;

        public int childCount => m_Children.Count;

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int _index) => m_Children[_index];

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform _parent) => SetParent(_parent, true);

        // Moving under an inactive parent (or out of one) sends OnDisable/OnEnable, as in Unity.
        public void SetParent(Transform _parent, bool _worldPositionStays)
        {
            if (_parent == m_Parent)
            {
                return;
            }
            bool was = m_GameObject.activeInHierarchy;
            Reparent(_parent, _worldPositionStays);
            Lifecycle.ActiveChanged(m_GameObject, was);
        }

        internal void Reparent(Transform _parent, bool _worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            m_Parent?.m_Children.Remove(this);
            m_Parent = _parent;
            _parent?.m_Children.Add(this);
            if (_worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
                m_LocalScale = new Vector3(Divide(scale.x, ps.x), Divide(scale.y, ps.y), Divide(scale.z, ps.z));
            }
        }

        static float Divide(float _a, float _b) => _b == 0f ? 0f : _a / _b;

        public void Rotate(float _xAngle, float _yAngle, float _zAngle, Space _relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(_xAngle, _yAngle, _zAngle);
            if (_relativeTo == Space.Self)
            {
                localRotation = m_LocalRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void Translate(Vector3 _translation, Space _relativeTo = Space.Self)
        {
            position += _relativeTo == Space.Self ? rotation * _translation : _translation;
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Unity's anchoredPosition is the pivot's offset from the anchors, and setting it moves
        /// localPosition. Here it is a separate value: setting it moves nothing, and position
        /// ignores it.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        // Size = the parent's size over the anchors plus sizeDelta; the origin sits at the pivot.
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (m_Parent is RectTransform p)
                {
                    Rect pr = p.rect;
                    size += new Vector2(pr.width * (anchorMax.x - anchorMin.x), pr.height * (anchorMax.y - anchorMin.y));
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
