/*
 * Stores a 3x3 affine matrix for 2D points and directions, built from an angle, basis vectors, a
 * look direction or raw components. Points map through the upper two rows, which rotate and then
 * add the translation column. Vectors skip the translation, and 3D inputs pass z through
 * untouched. Matrices compose through the product operator, where the right operand acts first,
 * and the inverse is built from cofactors.
 */
using UnityEngine;

namespace ExtendedPrimitives
{
	[System.Serializable]
	public struct Matrix2d
	{
		/// <summary>
		/// Field names read column then row: MultiplyPoint computes x as m00 x + m10 y + m20. So
		/// m20 and m21 hold the translation, and m02, m12 and m22 form the bottom row.
		/// </summary>
		public float m00;
		public float m10;
		public float m20;
		public float m01;
		public float m11;
		public float m21;
		public float m02;
		public float m12;
		public float m22;

		/// <summary>
		/// 2x3 matrix from degrees and position
		/// </summary>
		public Matrix2d(float xDegreeAngle, Vector2 pos)
		{
			float radian = xDegreeAngle * Mathf.Deg2Rad;
			m00 = Mathf.Cos(radian);
			m10 = -Mathf.Sin(radian);
			m20 = pos.x;

			// m01 = -cos(r + pi/2) = sin r and m11 = sin(r + pi/2) = cos r, so this is a
			// counter-clockwise rotation. At 90 degrees, (1, 0) maps to (0, 1) before the pos
			// offset is added.
			float rotated = radian + Mathf.PI / 2f; // 90 deg rotated
			m01 = -Mathf.Cos(rotated);
			m11 = Mathf.Sin(rotated);
			m21 = pos.y;

			m02 = 0;
			m12 = 0;
			m22 = 1;
		}

		/// <summary>
		/// 2x3 matrix from angle in radians. Pivot point in center.
		/// </summary>
		/// <param name="xRadiansAngle">X axis rotation angle in radians</param>
		public Matrix2d(float xRadiansAngle)
		{
			m00 = Mathf.Cos(xRadiansAngle);
			m10 = -Mathf.Sin(xRadiansAngle);
			m20 = 0;

			// Same rotation as the degree constructor, with a zero translation, so points turn
			// about the origin.
			float rotated = xRadiansAngle + Mathf.PI / 2f; // 90 deg rotated
			m01 = -Mathf.Cos(rotated);
			m11 = Mathf.Sin(rotated);
			m21 = 0;

			m02 = 0;
			m12 = 0;
			m22 = 1;
		}

		/// <summary>
		/// 2x3 matrix from directions and position
		/// </summary>
		public Matrix2d(Vector2 dirX, Vector2 dirY, Vector2 pos)
		{
			// Maps a point to (dirX.x px - dirX.y py, -dirY.x px + dirY.y py) plus pos.
			m00 = dirX.x;
			m10 = -dirX.y;
			m20 = pos.x;

			m01 = -dirY.x;
			m11 = dirY.y;
			m21 = pos.y;

			m02 = 0;
			m12 = 0;
			m22 = 1;
		}

		/// <summary>
		/// 3x3 matrix components
		/// </summary>
		public Matrix2d(float a00, float a10, float a20, float a01, float a11, float a21, float a02, float a12, float a22)
		{ // 9 x float components

			m00 = a00;
			m10 = a10;
			m20 = a20;

			m01 = a01;
			m11 = a11;
			m21 = a21;

			m02 = a02;
			m12 = a12;
			m22 = a22;
		}

		/// <summary>
		/// 2x3 matrix with X axis directed to the target
		/// </summary>
		/// <param name="pos">Position of looker</param>
		/// <param name="target">Position of target</param>
		public Matrix2d(Vector2 pos, Vector2 target)
		{
			// The unit direction becomes the image of (1, 0) and its perpendicular the image of
			// (0, 1), so local X points at the target. Equal pos and target give a zero direction,
			// and the matrix then collapses every point to pos.
			Vector2 MyLookRotation = (target - pos).normalized;

			m00 = MyLookRotation.x;
			m10 = -MyLookRotation.y;
			m20 = pos.x;

			m01 = MyLookRotation.y;
			m11 = MyLookRotation.x;
			m21 = pos.y;

			m02 = 0;
			m12 = 0;
			m22 = 1;
		}

		public Vector2 Position
		{
			get { return new Vector2(m20, m21); }
			set
			{
				m20 = value.x;
				m21 = value.y;
			}
		}

		public static Matrix2d operator *(Matrix2d m1, Matrix2d m2)
		{
			// Row-by-column product: applying the result equals applying m2 first and then m1.
			float n00 = (m1.m00 * m2.m00 + m1.m10 * m2.m01 + m1.m20 * m2.m02);
			float n10 = (m1.m00 * m2.m10 + m1.m10 * m2.m11 + m1.m20 * m2.m12);
			float n20 = (m1.m00 * m2.m20 + m1.m10 * m2.m21 + m1.m20 * m2.m22);
			float n01 = (m1.m01 * m2.m00 + m1.m11 * m2.m01 + m1.m21 * m2.m02);
			float n11 = (m1.m01 * m2.m10 + m1.m11 * m2.m11 + m1.m21 * m2.m12);
			float n21 = (m1.m01 * m2.m20 + m1.m11 * m2.m21 + m1.m21 * m2.m22);
			float n02 = (m1.m02 * m2.m00 + m1.m12 * m2.m01 + m1.m22 * m2.m02);
			float n12 = (m1.m02 * m2.m10 + m1.m12 * m2.m11 + m1.m22 * m2.m12);
			float n22 = (m1.m02 * m2.m20 + m1.m12 * m2.m21 + m1.m22 * m2.m22);

			return new Matrix2d(n00, n10, n20, n01, n11, n21, n02, n12, n22);
		}

		public static Matrix2d operator *(Matrix2d m, float f)
		{
			// Scales all nine entries, including the bottom row, which the point and vector
			// multiplies ignore.
			m.m00 *= f;
			m.m10 *= f;
			m.m20 *= f;
			m.m01 *= f;
			m.m11 *= f;
			m.m21 *= f;
			m.m02 *= f;
			m.m12 *= f;
			m.m22 *= f;

			return m;
		}

		public static Matrix2d operator *(float f, Matrix2d m)
		{
			return m * f;
		}

		public static Vector2 operator *(Vector2 v, Matrix2d m)
		{
			// Applies the matrix the way MultiplyPoint does, so v * m equals m.MultiplyPoint(v)
			// rather than a row-vector product.
			return m.MultiplyPoint(v);
		}

		public void DrawGizmo()
		{
			Debug.DrawLine(MultiplyPoint(Vector2.zero), MultiplyPoint(Vector2.up), Color.green);
			Debug.DrawLine(MultiplyPoint(Vector2.zero), MultiplyPoint(Vector2.right), Color.red);

		}

		public Vector2 MultiplyPoint(Vector2 point)
		{
			Vector2 result;

			result.x = m00 * point.x + m10 * point.y + m20;
			result.y = m01 * point.x + m11 * point.y + m21;

			return result;
		}

		public Vector3 MultiplyPoint(Vector3 point)
		{
			Vector3 result;

			result.x = m00 * point.x + m10 * point.y + m20;
			result.y = m01 * point.x + m11 * point.y + m21;
			// z passes through unchanged, so callers can keep a third component alongside the
			// transformed pair.
			result.z = point.z;

			return result;
		}

		public Vector2 MultiplyVector(Vector2 vec)
		{
			Vector2 result;

			result.x = m00 * vec.x + m10 * vec.y;
			result.y = m01 * vec.x + m11 * vec.y;

			return result;
		}

		public Vector3 MultiplyVector(Vector3 vec)
		{
			Vector3 result;

			result.x = m00 * vec.x + m10 * vec.y;
			result.y = m01 * vec.x + m11 * vec.y;
			result.z = vec.z;

			return result;
		}

		public Matrix2d Transpose
		{
			get
			{
				return new Matrix2d()
				{
					m00 = this.m00,
					m01 = this.m10,
					m02 = this.m20,
					m10 = this.m01,
					m11 = this.m11,
					m12 = this.m21,
					m20 = this.m02,
					m21 = this.m12,
					m22 = this.m22
				};
			}
		}

		public Matrix2d Inverse
		{
			get
			{
				// aRC is row R, column C of the matrix, restating the column-first field names in
				// row-first order.
				float a00 = this.m00, a01 = this.m10, a02 = this.m20;
				float a10 = this.m01, a11 = this.m11, a12 = this.m21;
				float a20 = this.m02, a21 = this.m12, a22 = this.m22;

				float det01 = a11 * a22 - a12 * a21;
				float det10 = a10 * a22 - a12 * a20;
				float det11 = a10 * a21 - a11 * a20;
				float det20 = a01 * a22 - a02 * a21;
				float det21 = a00 * a22 - a02 * a20;
				float det22 = a00 * a21 - a01 * a20;
				float det30 = a01 * a12 - a02 * a11;
				float det31 = a00 * a12 - a02 * a10;
				float det32 = a00 * a11 - a01 * a10;

				// Signed minors form the cofactor matrix, which is transposed into the adjugate.
				// The determinant then comes from expanding along the first row.
				Matrix2d inv = new Matrix2d(det01, -det10, det11, -det20, det21, -det22, det30, -det31, det32);

				inv = inv.Transpose;

				float det = this.m00 * inv.m00 + this.m10 * inv.m01 + this.m20 * inv.m02;

				// A singular matrix comes back unchanged instead of as an inverse.
				if (det == 0)
				{
					return this;
				}

				det = 1.0f / det;

				inv = det * inv;

				return inv;
			}
		}

		/// <summary>
		/// The arguments are written row by row, matching the constructor's a00, a10, a20 order for
		/// the first row.
		/// </summary>
		public static Matrix2d identity = new Matrix2d(
		    1, 0, 0,
		    0, 1, 0,
		    0, 0, 1
		);

		public static Matrix2d zero = new Matrix2d(
		    0, 0, 0,
		    0, 0, 0,
		    0, 0, 0
		);

	};

}
