// Stand-in for UnityEngine's Bounds and Rect (Unity is not here): an axis-aligned box and a 2D rectangle.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        Vector3 m_Center;
        Vector3 m_Extents;

        public Bounds(Vector3 _center, Vector3 _size)
        {
            m_Center = _center;
            m_Extents = _size * 0.5f;
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Extents * 2f; }
            set { m_Extents = value * 0.5f; }
        }

        /// <summary>
        /// extents has only a getter in this stub, unlike Unity, where it can also be set; here it
        /// changes only through size or SetMinMax.
        /// </summary>
        public Vector3 extents
        {
            get { return m_Extents; }
        }

        /// <summary>
        /// min and max are read-only here, unlike Unity, whose setters move one corner and keep the
        /// other; use SetMinMax instead.
        /// </summary>
        public Vector3 min => m_Center - m_Extents;
        public Vector3 max => m_Center + m_Extents;

        public void SetMinMax(Vector3 _min, Vector3 _max)
        {
            m_Extents = (_max - _min) * 0.5f;
            m_Center = _min + m_Extents;
        }

        public void Encapsulate(Vector3 _point)
        {
            SetMinMax(Vector3.Min(min, _point), Vector3.Max(max, _point));
        }

        public bool Contains(Vector3 _point)
        {
            Vector3 lo = min, hi = max;
            return _point.x >= lo.x && _point.x <= hi.x && _point.y >= lo.y && _point.y <= hi.y && _point.z >= lo.z && _point.z <= hi.z;
        }

        // Slab test: distance along the (normalized) direction where the ray enters the box, 0 when it starts inside.
        internal bool IntersectRay(Vector3 _origin, Vector3 _direction, out float _distance, out Vector3 _normal)
        {
            double tMin = double.NegativeInfinity, tMax = double.PositiveInfinity;
            int axis = -1;
            Vector3 lo = min, hi = max;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(_direction[i]) < 1e-12f)
                {
                    if (_origin[i] < lo[i] || _origin[i] > hi[i])
                    {
                        _distance = 0f;
                        _normal = Vector3.zero;
                        return false;
                    }
                    continue;
                }
                double t1 = (lo[i] - _origin[i]) / _direction[i];
                double t2 = (hi[i] - _origin[i]) / _direction[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tMin)
                {
                    tMin = t1;
                    axis = i;
                }
                tMax = Math.Min(tMax, t2);
            }
            _normal = Vector3.zero;
            if (tMin > tMax || tMax < 0)
            {
                _distance = 0f;
                return false;
            }
            if (tMin < 0)
            {
                _distance = 0f;
                _normal = -_direction;
                return true;
            }
            _distance = (float)tMin;
            _normal[axis] = _direction[axis] > 0f ? -1f : 1f;
            return true;
        }
    }

    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float _x, float _y, float _width, float _height)
        {
            x = _x;
            y = _y;
            width = _width;
            height = _height;
        }
    }
}
