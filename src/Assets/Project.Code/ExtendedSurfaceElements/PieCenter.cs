/*
 * Builds a grid patch of a rounded edge swept about a vertical axis. Each column is one horizontal
 * angle and each row one step of a vertical profile cached at construction. When angleTo is below
 * r180, SetSizeParams places the grid around a fillet origin pushed out along the angle bisector;
 * otherwise it places it around the axis itself. SetUVParams maps the normalised grid through a 2D
 * matrix.
 */
using UnityEngine;

namespace ExtendedPrimitives
{
	public class PieCenter : ElementsBase
	{
		Vector3[] cachedy;

		public PieCenter(ExtendedPrimitive _base, int segmentCount, bool flipNormal)
		{
			DimensionX = segmentCount + 1;
			DimensionY = DimensionX;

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
					_base.AddPQuad(this[x, y], this[x, y + 1], this[x + 1, y + 1], this[x + 1, y], flipNormal);
				}
			}

			//x - y - with fillet
			xStep = 1.0f / (segmentCount);
			yStep = xStep;

			//Cache for y coordinate of center of y
			cachedy = new Vector3[DimensionY];

			for (int iy = 0; iy < DimensionY; iy++)
			{
				float theta = r90 * (1 - (iy * yStep));
				float cos = Mathf.Cos(theta);
				float sin = Mathf.Sin(theta);
				// Row 0 starts at theta r90 and the last row at 0, where the entry is (1, 0, 1).
				// cos drives the height, sin the horizontal reach in the first branch, and 1 - sin
				// the reach in the second.
				cachedy[iy] = new Vector3(cos, sin, 1 - sin);
			}
		}

		public void SetSizeParams(float yPos, float fRadius, float angleTo, bool flipNormals)
		{
			float y = yPos - fRadius;
			float z = flipNormals ? -1 : 1;

			if (angleTo < r180)
			{
				float halfAngle = angleTo / 2;
				// The fillet arc touching both lines has its centre on the bisector at fRadius /
				// sin(half angle). A half angle with sine 0.5 puts that centre 2 fRadius from the
				// corner.
				float distance = fRadius / Mathf.Sin(halfAngle);

				float from = r270;
				float to = angleTo + r90;

				//Origin of filet arc
				float norOX = Mathf.Cos(halfAngle) * distance;
				float norOY = Mathf.Sin(halfAngle) * distance;

				//Filet (x) position angle part
				float radial = -(to - from);

				for (int ix = 0; ix < DimensionX; ix++)
				{
					// Columns run from to at ix 0 back to from at the last column, since radial is
					// from - to.
					float thetaX2 = to + (ix * xStep * radial);

					float thetaXcos2 = Mathf.Cos(thetaX2);
					float thetaXsin2 = Mathf.Sin(thetaX2);

					for (int iy = 0; iy < DimensionX; iy++)
					{
						var v = this[ix, iy].Parent;
						v.Normal = (new Vector3(thetaXcos2 * cachedy[iy].y, cachedy[iy].x, thetaXsin2 * cachedy[iy].y)) * z;
						// In the last row sin is 0, so every column meets at (norOX, yPos, norOY).
						v.Position = new Vector3(thetaXcos2 * cachedy[iy].y * fRadius + norOX, y + (fRadius * cachedy[iy].x), thetaXsin2 * cachedy[iy].y * fRadius + norOY);
					}
				}

			}
			else
			{
				float from = r90;
				float to = angleTo - r90;

				//Filet (x) position angle part
				float radial = -(to - from);

				for (int ix = 0; ix < DimensionX; ix++)
				{
					float thetaX2 = to + (ix * xStep * radial);

					float thetaXcos2 = Mathf.Cos(thetaX2);
					float thetaXsin2 = Mathf.Sin(thetaX2);

					for (int iy = 0; iy < DimensionY; iy++)
					{
						var v = this[ix, iy].Parent;
						v.Normal = (new Vector3(-thetaXcos2 * cachedy[iy].y, cachedy[iy].x, -thetaXsin2 * cachedy[iy].y)) * z;
						// There is no offset origin here: the last row reaches fRadius from the
						// axis, and the horizontal part of the normal is reversed.
						v.Position = new Vector3(thetaXcos2 * cachedy[iy].z * fRadius, y + (fRadius * cachedy[iy].x), thetaXsin2 * cachedy[iy].z * fRadius);
					}
				}
			}

		}

		public void SetUVParams(Matrix2d m)
		{

			for (int iy = 0; iy < DimensionY; iy++)
			{
				for (int ix = 0; ix < DimensionX; ix++)
				{
					// UVs come from the normalised grid coordinates, each in 0 to 1, before m is
					// applied.
					this[ix, iy].UV = m.MultiplyPoint(new Vector2(ix * xStep, iy * yStep));
				}
			}

		}

	}
}
