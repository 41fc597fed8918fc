/*
 * Builds a full grid patch that sweeps a vertical profile arc around a horizontal arc, forming a
 * rounded inner corner. SetSizeParams samples the XY arc once into profile caches. For each column
 * it then places those samples with a matrix whose first and third columns follow the horizontal
 * angle and whose translation is the pivot. It also stores both arcs and the pivot, which
 * SetMapParams and SetMapParamsBottom read to lay out polar UVs around the pivot's x and z, so
 * sizing must come before mapping. SetMapParamsByRotate instead copies another corner's UVs
 * through a rotation.
 */
using UnityEngine;

namespace ExtendedPrimitives
{
	public class NGoinCorner : ElementsBase
	{
		Vector3[] profilePos;
		Vector3[] profileNormals;

		Vector3 recentPosPivot;
		FArcXZ recent_xz_Arc;
		FArcXY recent_xy_Arc;

		public NGoinCorner(ExtendedPrimitive _base, int xSegments, int ySegments, bool flipNormals)
		{
			DimensionX = xSegments + 1;
			DimensionY = ySegments + 1;

			mapVertices = new MapVertex[DimensionX * DimensionY];
			int index = _base.mapVertices.Count;

			for (int i = 0; i < mapVertices.Length; i++)
			{
				mapVertices[i] = new MapVertex(ref index);
				mapVertices[i].Parent = new PositionVertex();
				_base.mapVertices.Add(mapVertices[i]);
			}

			for (int y = 0; y < DimensionY - 1; y++)
			{
				for (int x = 0; x < DimensionX - 1; x++)
				{
					_base.AddPQuad(this[x, y], this[x, y + 1],
						this[x + 1, y + 1], this[x + 1, y], flipNormals);
				}
			}

			xStep = 1.0f / (xSegments);
			yStep = 1.0f / (ySegments);

			// Per-row profile caches, filled once per SetSizeParams call and reused for every
			// column.
			profilePos = new Vector3[DimensionY];
			profileNormals = new Vector3[DimensionY];
		}

		public void SetSizeParams(FArcXY xy, FArcXZ xz, Vector3 pivot, int normalSign)
		{
			recent_xz_Arc = xz;
			recent_xy_Arc = xy;
			recentPosPivot = pivot;

			Matrix4x4 tm = Matrix4x4.identity;
			tm.SetColumn(3, pivot);

			for (int iy = 0; iy < DimensionY; iy++)
			{
				// Profile points are taken relative to the pivot, so the per-column matrix can
				// rotate them and then add the pivot back through its translation column. Each
				// row's normal slot is passed to the arc by ref.
				profilePos[iy] = xy.GetPoint(iy * yStep, ref profileNormals[iy]) - pivot;
			}

			for (int ix = 0; ix < DimensionX; ix++)
			{
				float angleHorPos = xz.FilletAngleFrom + (ix * xStep * xz.FilletAngularLength);
				float angleHorNorms = angleHorPos + angleHorPos + r90;

				// Column 1 is left as in the identity, so the profile's y stays vertical while its
				// x follows the horizontal angle.
				tm.SetColumn(0, new Vector4(Mathf.Cos(angleHorPos), 0, Mathf.Sin(angleHorPos)));
				tm.SetColumn(2, new Vector4(Mathf.Cos(angleHorNorms), 0, Mathf.Sin(angleHorNorms)));

				for (int iy = 0; iy < DimensionY; iy++)
				{
					this[ix, iy].Parent.Position = tm.MultiplyPoint3x4(profilePos[iy]);
					this[ix, iy].Parent.Normal = tm.MultiplyVector(profileNormals[iy]) * normalSign;
				}

			}

		}

		public void SetMapParams(float capFilletRadius)
		{
			Vector3 topPoint = recent_xy_Arc.GetPoint(1);

			Vector2 topPointXZ = new Vector2(topPoint.x, topPoint.z);
			Vector3 originXZ = new Vector3(recentPosPivot.x, recentPosPivot.z);
			// capRadius is the XZ distance from the pivot to the arc's end point at t = 1, which
			// is the inner edge of the unwrap. lenCap is the profile's arc length at
			// capFilletRadius.
			float capRadius = Vector2.Distance(originXZ, topPointXZ);

			float lenCap = recent_xy_Arc.FilletAngularLength * capFilletRadius;

			// Angles are centred on zero, so the columns span from -L/2 to +L/2 of the horizontal
			// arc's angular length L.
			float startX = -recent_xz_Arc.FilletAngularLength / 2.0f;

			for (int ix = 0; ix < DimensionX; ix++)
			{
				float angleX = startX + (recent_xz_Arc.FilletAngularLength * ix) * xStep;
				float cosAng = Mathf.Cos(angleX);
				float sinAng = Mathf.Sin(angleX);

				for (int iy = 0; iy < DimensionY; iy++)
				{
					// Row 0 lands farthest out: with capRadius 2, lenCap 0.5 and two segments, the
					// rows get 2.5, 2.25 and 2.0.
					float modulus = capRadius + (lenCap * (1.0f - (iy * yStep)));

					this[ix, iy].UV = originXZ + (new Vector3(cosAng * modulus, sinAng * modulus));
				}
			}
		}

		public void SetMapParamsBottom(float capFilletRadius)
		{
			// Works like SetMapParams but measures from the arc start at t = 0, and its rows run
			// outward, giving 2.0, 2.25 and 2.5 for the same numbers.
			Vector3 topPoint = recent_xy_Arc.GetPoint(0);

			Vector2 topPointXZ = new Vector2(topPoint.x, topPoint.z);
			Vector3 originXZ = new Vector3(recentPosPivot.x, recentPosPivot.z);
			float capRadius = Vector2.Distance(originXZ, topPointXZ);

			float lenCap = recent_xy_Arc.FilletAngularLength * capFilletRadius;

			float startX = -recent_xz_Arc.FilletAngularLength / 2.0f;

			for (int ix = 0; ix < DimensionX; ix++)
			{
				float angleX = startX + (recent_xz_Arc.FilletAngularLength * ix) * xStep;
				float cosAng = Mathf.Cos(angleX);
				float sinAng = Mathf.Sin(angleX);

				for (int iy = 0; iy < DimensionY; iy++)
				{
					float modulus = capRadius + (lenCap * (iy * yStep));

					this[ix, iy].UV = originXZ + (new Vector3(cosAng * modulus, sinAng * modulus));
				}
			}
		}

		/// <summary>
		/// Rotates goin corner to match another one. (To align transparent ends.)
		/// </summary>
		public void SetMapParamsByRotate(NGoinCorner source, float angle)
		{
			// A radian rotation with no translation, so the UVs turn about the UV origin. source
			// is indexed with this corner's dimensions and must be at least as large.
			Matrix2d tm = new Matrix2d(angle);

			for (int ix = 0; ix < DimensionX; ix++)
			{
				for (int iy = 0; iy < DimensionY; iy++)
				{
					this[ix, iy].UV = tm.MultiplyPoint(source[ix, iy].UV);
				}
			}
		}
	}
}
