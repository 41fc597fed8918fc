// Stand-in for UnityEngine's Vector2, Vector3 and Vector4 (Unity is not here): plain float vectors with Unity's operations.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        public float x;
        public float y;

        public Vector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 one => new Vector2(1f, 1f);
        public static Vector2 up => new Vector2(0f, 1f);
        public static Vector2 right => new Vector2(1f, 0f);

        public float sqrMagnitude => x * x + y * y;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);

        public Vector2 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? this / m : zero;
            }
        }

        public static float Distance(Vector2 _a, Vector2 _b) => (_a - _b).magnitude;

        public static Vector2 operator +(Vector2 _a, Vector2 _b) => new Vector2(_a.x + _b.x, _a.y + _b.y);
        public static Vector2 operator -(Vector2 _a, Vector2 _b) => new Vector2(_a.x - _b.x, _a.y - _b.y);
        public static Vector2 operator -(Vector2 _a) => new Vector2(-_a.x, -_a.y);
        public static Vector2 operator *(Vector2 _a, float _d) => new Vector2(_a.x * _d, _a.y * _d);
        public static Vector2 operator *(float _d, Vector2 _a) => new Vector2(_a.x * _d, _a.y * _d);
        public static Vector2 operator /(Vector2 _a, float _d) => new Vector2(_a.x / _d, _a.y / _d);
        public static bool operator ==(Vector2 _a, Vector2 _b) => (_a - _b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector2 _a, Vector2 _b) => !(_a == _b);

        public static implicit operator Vector3(Vector2 _v) => new Vector3(_v.x, _v.y, 0f);
        public static implicit operator Vector2(Vector3 _v) => new Vector2(_v.x, _v.y);

        public bool Equals(Vector2 _other) => x.Equals(_other.x) && y.Equals(_other.y);
        public override bool Equals(object _other) => _other is Vector2 v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public Vector3(float _x, float _y)
        {
            x = _x;
            y = _y;
            z = 0f;
        }

        public float this[int _index]
        {
            // Any index other than 0 or 1 reads or writes z here. Unity instead throws
            // IndexOutOfRangeException for an index outside 0 to 2.
            get { return _index == 0 ? x : _index == 1 ? y : z; }
            set
            {
                if (_index == 0) x = value;
                else if (_index == 1) y = value;
                else z = value;
            }
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public static Vector3 back => new Vector3(0f, 0f, -1f);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);

        public Vector3 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? this / m : zero;
            }
        }

        public void Set(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public static float Distance(Vector3 _a, Vector3 _b) => (_a - _b).magnitude;
        public static float Dot(Vector3 _a, Vector3 _b) => _a.x * _b.x + _a.y * _b.y + _a.z * _b.z;
        public static Vector3 Cross(Vector3 _a, Vector3 _b) => new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x);
        public static Vector3 Scale(Vector3 _a, Vector3 _b) => new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z);
        public static Vector3 Min(Vector3 _a, Vector3 _b) => new Vector3(Math.Min(_a.x, _b.x), Math.Min(_a.y, _b.y), Math.Min(_a.z, _b.z));
        public static Vector3 Max(Vector3 _a, Vector3 _b) => new Vector3(Math.Max(_a.x, _b.x), Math.Max(_a.y, _b.y), Math.Max(_a.z, _b.z));
        public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t) => LerpUnclamped(_a, _b, Mathf.Clamp01(_t));
        public static Vector3 LerpUnclamped(Vector3 _a, Vector3 _b, float _t) => new Vector3(_a.x + (_b.x - _a.x) * _t, _a.y + (_b.y - _a.y) * _t, _a.z + (_b.z - _a.z) * _t);

        // Spherical interpolation of directions, magnitudes interpolated linearly.
        public static Vector3 Slerp(Vector3 _a, Vector3 _b, float _t)
        {
            _t = Mathf.Clamp01(_t);
            float ma = _a.magnitude, mb = _b.magnitude;
            if (ma < 1e-6f || mb < 1e-6f)
            {
                return LerpUnclamped(_a, _b, _t);
            }
            Vector3 na = _a / ma, nb = _b / mb;
            float dot = Mathf.Clamp(Dot(na, nb), -1f, 1f);
            float omega = (float)Math.Acos(dot);
            Vector3 dir;
            if (omega < 1e-5f)
            {
                dir = LerpUnclamped(na, nb, _t).normalized;
            }
            else
            {
                Vector3 axis = Cross(na, nb);
                if (axis.sqrMagnitude < 1e-12f)
                {
                    axis = Cross(na, Math.Abs(na.x) < 0.9f ? right : up);
                }
                dir = Quaternion.AngleAxis(omega * _t * Mathf.Rad2Deg, axis) * na;
            }
            return dir * (ma + (mb - ma) * _t);
        }

        public static Vector3 operator +(Vector3 _a, Vector3 _b) => new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
        public static Vector3 operator -(Vector3 _a, Vector3 _b) => new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
        public static Vector3 operator -(Vector3 _a) => new Vector3(-_a.x, -_a.y, -_a.z);
        public static Vector3 operator *(Vector3 _a, float _d) => new Vector3(_a.x * _d, _a.y * _d, _a.z * _d);
        public static Vector3 operator *(float _d, Vector3 _a) => new Vector3(_a.x * _d, _a.y * _d, _a.z * _d);
        public static Vector3 operator /(Vector3 _a, float _d) => new Vector3(_a.x / _d, _a.y / _d, _a.z / _d);
        public static bool operator ==(Vector3 _a, Vector3 _b) => (_a - _b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector3 _a, Vector3 _b) => !(_a == _b);

        public bool Equals(Vector3 _other) => x.Equals(_other.x) && y.Equals(_other.y) && z.Equals(_other.z);
        public override bool Equals(object _other) => _other is Vector3 v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    [Serializable]
    public struct Vector4 : IEquatable<Vector4>
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float _x, float _y, float _z, float _w)
        {
            x = _x;
            y = _y;
            z = _z;
            w = _w;
        }

        public Vector4(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
            w = 0f;
        }

        public static implicit operator Vector4(Vector3 _v) => new Vector4(_v.x, _v.y, _v.z, 0f);
        public static implicit operator Vector3(Vector4 _v) => new Vector3(_v.x, _v.y, _v.z);

        public bool Equals(Vector4 _other) => x.Equals(_other.x) && y.Equals(_other.y) && z.Equals(_other.z) && w.Equals(_other.w);
        public override bool Equals(object _other) => _other is Vector4 v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2}, {3:F2})", x, y, z, w);
    }
}
