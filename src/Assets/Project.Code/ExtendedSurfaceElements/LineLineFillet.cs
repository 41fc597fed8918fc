using UnityEngine;

namespace ExtendedPrimitives
{
	/// <summary>
	/// Struct Primitive stuct is convenient, better readable FArcXZ and FArcXY classes containing some additional semantics about fillet - couple lines intersecting in XZ plane.
	/// Calculated from couple of lines and fillet radius. Used for GoinCorners. Can be Mirrored and Transformed.
	/// </summary>
	public struct LineLineFillet
	{
		public float From;
		public float Length;
		public float Radius;

		public Vector2 OriginXY;

		/// <summary>
		/// Creates LineLineFillet for GoinCorner and calculates fillet arc Origin in XY plane. Make sure that fromLineAngle + angularLength(the next one) will be free to use for the next LineLineFillet!
		/// </summary>
		/// <param name="cornerXY">XY coordinates of line intersection</param>
		/// <param name="fromLineAngle">Starting angle - equals to previous line angle.</param>
		/// <param name="angularLength">Angle between two intersecting lines - length of fillet. positive should fit for GoinCorner, but will work whenever.</param>
		/// <param name="filletRadius">Radius of connection.</param>
		public LineLineFillet(Vector2 cornerXY, float fromLineAngle, float angularLength, float filletRadius)
		{
			Radius = filletRadius;
			From = fromLineAngle;

			float halfAngle = angularLength * 0.5f;
			float originDistance = filletRadius / Mathf.Sin(halfAngle);
			float originRate = fromLineAngle + halfAngle;
			OriginXY = new Vector2(cornerXY.x + Mathf.Cos(originRate) * originDistance,
				cornerXY.y + Mathf.Sin(originRate) * originDistance);

			Length = -(ElementsBase.r180 - Mathf.Abs(angularLength));
			// Three quarter turns from the first line direction points from the centre to the
			// tangent point on that line, for positive angularLength.
			From = fromLineAngle + (270 * Mathf.Deg2Rad);
		}

		public void DrawGizmoXZ(float yPos)
		{
			Vector3 filletOrigin = new Vector3(OriginXY.x, 0, OriginXY.y);
			float tStep = 1 / 64.0f;
			// Draws 64 segments shaded red to yellow, mapping XY onto XZ at height yPos.
			for (int i = 0; i < 64; i++)
			{
				Color c = Color.Lerp(Color.red, Color.yellow, i * tStep);

				float fromRate = From + (i * tStep * Length);
				float toRate = From + (((i + 1) * tStep) * Length);

				Vector3 from = new Vector3(Mathf.Cos(fromRate) * Radius, yPos, Mathf.Sin(fromRate) * Radius) + filletOrigin;
				Vector3 to = new Vector3(Mathf.Cos(toRate) * Radius, yPos, Mathf.Sin(toRate) * Radius) + filletOrigin;

				Debug.DrawLine(from, to, c);
			}

			Vector3 orig = new Vector3(OriginXY.x, yPos, OriginXY.y);
			Vector3 start = new Vector3(GetXY(0).x, yPos, GetXY(0).y);
			Vector3 end = new Vector3(GetXY(1).x, yPos, GetXY(1).y);

			Debug.DrawLine(orig, start, Color.yellow);
			Debug.DrawLine(orig, end, Color.yellow);
		}

		public Vector3 GetXY(float t, ref Vector3 normal)
		{
			float thetaFrom = From + (Length * t);
			// Radial direction from the arc centre at the same t, with z left at 0.
			normal = new Vector3(Mathf.Cos(thetaFrom), Mathf.Sin(thetaFrom), 0);
			return GetXY(t);
		}

		/// <summary>
		/// Point on the arc for t in 0..1; the Vector2 result widens to Vector3 with z 0.
		/// </summary>
		public Vector3 GetXY(float t)
		{
			float thetaFrom = From + (Length * t);

			return OriginXY + new Vector2(Mathf.Cos(thetaFrom) * Radius,
				Mathf.Sin(thetaFrom) * Radius);
		}

	}

}
