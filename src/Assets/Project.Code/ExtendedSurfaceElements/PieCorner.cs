/*
 * Builds a grid patch in which a quarter-circle slice profile is swept through a quarter turn
 * about the Z axis, forming a rounded corner of a pie rim. Both SetSizeParams variants compute the
 * same profile and origin and differ only in the sweep. The outer one turns the profile's up axis
 * from +Y to -X, and the inner one from -X to -Y. SetUVParams lays out polar UVs independent of
 * the positions, with the radius shrinking across rows.
 */
using UnityEngine;

namespace ExtendedPrimitives
{
	public class PieCorner : ElementsBase
	{
		Matrix4x4 tm;

		Vector3[] profilePos;
		Vector3[] profileNorms;

		public PieCorner(ExtendedPrimitive _base, int sliceSegments, int filletSegments, bool flipNormals)
		{

			xStep = 1.0f / (filletSegments);
			yStep = 1.0f / (sliceSegments);

			DimensionX = filletSegments + 1;
			DimensionY = sliceSegments + 1;

			profilePos = new Vector3[DimensionY];
			profileNorms = new Vector3[DimensionY];

			mapVertices = new MapVertex[DimensionX * DimensionY];
			int index = _base.mapVertices.Count;

			for (int i = 0; i < mapVertices.Length; i++)
			{
				mapVertices[i] = new MapVertex(ref index);
				mapVertices[i].Parent = new PositionVertex();
				_base.mapVertices.Add(mapVertices[i]);
			}

			for (int iy = 0; iy < DimensionY - 1; iy++)
			{
				for (int ix = 0; ix < DimensionX - 1; ix++)
				{
					_base.AddPQuad(this[ix, iy], this[ix, iy + 1], this[ix + 1, iy + 1], this[ix + 1, iy], flipNormals);
				}
			}
		}

		public void SetSizeParams(float yPos, float circleRadius, float sliceFilletRadius, float filletRadius, bool flipNormals)
		{

			// This is the inset of a chord of half-length sliceFilletRadius below a circle of
			// radius circleRadius: with 5 and 3 it is 5 - 4 = 1. A sliceFilletRadius above
			// circleRadius gives a NaN square root.
			float circleFilletRadiusAdded = circleRadius - Mathf.Sqrt(circleRadius * circleRadius - sliceFilletRadius * sliceFilletRadius);

			Matrix4x4 tm = Matrix4x4.identity;

			// The origin is pulled in from the circle edge by the fillet radius plus that inset,
			// and down from yPos by the fillet radius.
			Vector3 origin = new Vector4(circleRadius - filletRadius - circleFilletRadiusAdded, yPos - filletRadius, 0, 1);
			tm.SetColumn(3, origin);

			float sign = flipNormals ? -1 : 1;


			//pie slice fillet profile ---
			float filletEx = filletRadius - sliceFilletRadius;

			// The profile is an arc of radius sliceFilletRadius centred at (filletEx, 0,
			// sliceFilletRadius). Row 0 gives (filletRadius, 0, sliceFilletRadius), and the angle
			// turns negative from there.
			for (int iy = 0; iy < DimensionY; iy++)
			{
				float theta = -r90 * yStep * iy;

				float cos = Mathf.Cos(theta);
				float sin = Mathf.Sin(theta);
				profileNorms[iy] = new Vector3(cos * sign, 0, sin * sign);
				profilePos[iy] = new Vector3(cos * sliceFilletRadius + filletEx, 0, sin * sliceFilletRadius + sliceFilletRadius);
			}

			for (int ix = 0; ix < DimensionX; ix++)
			{
				// LookRotation keeps forward on Z and uses the slerped vector as up, so each
				// column rotates the profile about Z by a growing fraction of the quarter turn
				// between up and -right.
				Vector3 slerped = Vector3.Slerp(Vector3.up, -Vector3.right, ix * xStep);

				tm = Matrix4x4.TRS(origin, Quaternion.LookRotation(Vector3.forward, slerped), Vector3.one);

				for (int iy = 0; iy < DimensionY; iy++)
				{
					this[ix, iy].Parent.Position = tm.MultiplyPoint3x4(profilePos[iy]);
					// The transformed normal is negated on top of the sign already applied to the
					// profile normals.
					this[ix, iy].Parent.Normal = -tm.MultiplyVector(profileNorms[iy]);
				}

			}

		}

		public void SetSizeParamsInner(float yPos, float circleRadius, float sliceFilletRadius, float filletRadius, bool flipNormals)
		{

			float circleFilletRadiusAdded = circleRadius - Mathf.Sqrt(circleRadius * circleRadius - sliceFilletRadius * sliceFilletRadius);

			Matrix4x4 tm = Matrix4x4.identity;

			Vector3 origin = new Vector4(circleRadius - filletRadius - circleFilletRadiusAdded, yPos - filletRadius, 0, 1);
			tm.SetColumn(3, origin);

			float sign = flipNormals ? -1 : 1;


			//pie slice fillet profile ---
			float filletEx = filletRadius - sliceFilletRadius;

			for (int iy = 0; iy < DimensionY; iy++)
			{
				float theta = -r90 * yStep * iy;
				float cos = Mathf.Cos(theta);
				float sin = Mathf.Sin(theta);
				profileNorms[iy] = new Vector3(cos * sign, 0, sin * sign);
				profilePos[iy] = new Vector3(cos * sliceFilletRadius + filletEx, 0, sin * sliceFilletRadius + sliceFilletRadius);
			}

			for (int ix = 0; ix < DimensionX; ix++)
			{
				// Continues the sweep from -X to -Y, the quarter that follows the one used by
				// SetSizeParams.
				Vector3 slerped = Vector3.Slerp(-Vector3.right, -Vector3.up, ix * xStep);

				tm = Matrix4x4.TRS(origin, Quaternion.LookRotation(Vector3.forward, slerped), Vector3.one);

				for (int iy = 0; iy < DimensionY; iy++)
				{
					this[ix, iy].Parent.Position = tm.MultiplyPoint3x4(profilePos[iy]);
					this[ix, iy].Parent.Normal = -tm.MultiplyVector(profileNorms[iy]);
				}

			}

		}

		public void SetUVParams(Matrix2d m, float fRadius, float sRadius)
		{
			for (int iy = 0; iy < DimensionY; iy++)
			{
				float y = 1 - (iy * yStep);

				for (int ix = 0; ix < DimensionX; ix++)
				{
					float theta = ix * xStep * r90;
					float a = Mathf.Cos(theta);
					float b = Mathf.Sin(theta);

					// The radius runs from fRadius at row 0 (y 1) to fRadius - sRadius at the last
					// row (y 0), while the columns span theta from 0 to r90.
					this[ix, iy].UV = m.MultiplyPoint(new Vector2(a, b) * Mathf.LerpUnclamped(fRadius - sRadius, fRadius, y));
				}
			}
		}

	}
}
