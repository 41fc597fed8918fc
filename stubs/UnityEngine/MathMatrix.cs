// Stand-in for UnityEngine's Matrix4x4 (Unity is not here): a 4x4 float matrix, column vectors, TRS and inverse.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Matrix4x4
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public float this[int _row, int _column]
        {
            get { return this[_row + _column * 4]; }
            set { this[_row + _column * 4] = value; }
        }

        // Column-major index, as Unity's.
        public float this[int _index]
        {
            get
            {
                switch (_index)
                {
                    case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
                    case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
                    case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
                    case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
            set
            {
                switch (_index)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

        public void SetColumn(int _index, Vector4 _column)
        {
            this[0, _index] = _column.x;
            this[1, _index] = _column.y;
            this[2, _index] = _column.z;
            this[3, _index] = _column.w;
        }

        public static Matrix4x4 TRS(Vector3 _pos, Quaternion _q, Vector3 _s)
        {
            Vector3 r = _q * new Vector3(_s.x, 0f, 0f);
            Vector3 u = _q * new Vector3(0f, _s.y, 0f);
            Vector3 f = _q * new Vector3(0f, 0f, _s.z);
            Matrix4x4 m = identity;
            m.SetColumn(0, new Vector4(r.x, r.y, r.z, 0f));
            m.SetColumn(1, new Vector4(u.x, u.y, u.z, 0f));
            m.SetColumn(2, new Vector4(f.x, f.y, f.z, 0f));
            m.SetColumn(3, new Vector4(_pos.x, _pos.y, _pos.z, 1f));
            return m;
        }

        public Vector3 MultiplyPoint3x4(Vector3 _p)
        {
            return new Vector3(
                m00 * _p.x + m01 * _p.y + m02 * _p.z + m03,
                m10 * _p.x + m11 * _p.y + m12 * _p.z + m13,
                m20 * _p.x + m21 * _p.y + m22 * _p.z + m23);
        }

        public Vector3 MultiplyPoint(Vector3 _p)
        {
            float w = m30 * _p.x + m31 * _p.y + m32 * _p.z + m33;
            return MultiplyPoint3x4(_p) / w;
        }

        public Vector3 MultiplyVector(Vector3 _v)
        {
            return new Vector3(
                m00 * _v.x + m01 * _v.y + m02 * _v.z,
                m10 * _v.x + m11 * _v.y + m12 * _v.z,
                m20 * _v.x + m21 * _v.y + m22 * _v.z);
        }

        public static Matrix4x4 operator *(Matrix4x4 _a, Matrix4x4 _b)
        {
            Matrix4x4 m = new Matrix4x4();
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    m[r, c] = _a[r, 0] * _b[0, c] + _a[r, 1] * _b[1, c] + _a[r, 2] * _b[2, c] + _a[r, 3] * _b[3, c];
                }
            }
            return m;
        }

        // General inverse by Gauss-Jordan elimination; a singular matrix gives zero, as Unity's.
        public Matrix4x4 inverse
        {
            get
            {
                double[,] a = new double[4, 8];
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++) a[r, c] = this[r, c];
                    a[r, 4 + r] = 1.0;
                }
                for (int c = 0; c < 4; c++)
                {
                    int pivot = c;
                    for (int r = c + 1; r < 4; r++)
                    {
                        if (Math.Abs(a[r, c]) > Math.Abs(a[pivot, c])) pivot = r;
                    }
                    if (Math.Abs(a[pivot, c]) < 1e-12)
                    {
                        return new Matrix4x4();
                    }
                    for (int k = 0; k < 8; k++)
                    {
                        (a[c, k], a[pivot, k]) = (a[pivot, k], a[c, k]);
                    }
                    double p = a[c, c];
                    for (int k = 0; k < 8; k++) a[c, k] /= p;
                    for (int r = 0; r < 4; r++)
                    {
                        if (r == c) continue;
                        double f = a[r, c];
                        for (int k = 0; k < 8; k++) a[r, k] -= f * a[c, k];
                    }
                }
                Matrix4x4 m = new Matrix4x4();
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++) m[r, c] = (float)a[r, 4 + c];
                }
                return m;
            }
        }
    }
}
