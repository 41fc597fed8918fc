/*
 * Builds a rounded cap patch on a sphere-like fillet. The patch is a grid of vertices whose top
 * row collapses into one TopVertex, meshed as quads plus a closing triangle fan, with every vertex
 * registered in the owning primitive's list. SetPositionParams must run first, because it writes
 * the normals that SetRadiusAndPos then scales by the radius to place each vertex around Origin.
 * SetMapParams projects the patch into UV space around a centre, either from explicit values or
 * from the stored Angle, RadialLength, Origin and Radius. The mirrored variant copies UVs from
 * another corner with the same segment count.
 */
using UnityEngine;

namespace ExtendedPrimitives
{
	public class FilletCorner : ElementsBase
	{
		public Vector3 Origin;
		public MapVertex TopVertex;

		public float RadialLength;
		public float Angle;

		public float Radius;

		public FilletCorner(ExtendedPrimitive _base, int segmentCount, bool flipNormals)
		{
			DimensionX = segmentCount + 1;
			DimensionY = segmentCount + 1;

			// Only DimensionY - 1 rows are stored, and the last row is served by TopVertex through
			// the indexer. With segmentCount 4 that is 5 x 4 = 20 vertices plus the top one.
			mapVertices = new MapVertex[DimensionX * (DimensionY - 1)];
			int index = _base.mapVertices.Count;

			for (int i = 0; i < mapVertices.Length; i++)
			{
				mapVertices[i] = new MapVertex(ref index);
				mapVertices[i].Parent = new PositionVertex();
				_base.mapVertices.Add(mapVertices[i]);
			}

			TopVertex = new MapVertex(ref index);
			TopVertex.Parent = new PositionVertex();
			_base.mapVertices.Add(TopVertex);

			xStep = 1.0f / (segmentCount);
			yStep = xStep;

			// Quads cover the stored rows up to the second-to-last, and the final stored row joins
			// TopVertex through the triangle fan below; segmentCount 4 gives 3 quad rows and 4
			// triangles.
			for (int y = 0; y < DimensionY - 2; y++)
			{
				for (int x = 0; x < DimensionX - 1; x++)
				{
					_base.AddPQuad(this[x, y], this[x, y + 1],
						this[x + 1, y + 1], this[x + 1, y], flipNormals);
				}
			}

			for (int x = 0; x < DimensionX - 1; x++)
			{
				_base.AddPTris(this[x, DimensionY - 2], TopVertex, this[x + 1, DimensionY - 2], flipNormals);
			}
		}

		public void SetPositionParams(float angle, float radialLength, bool flipNormals)
		{
			RadialLength = radialLength;
			Angle = angle;

			float sign = flipNormals ? -1 : 1;

			for (int iy = 0; iy < DimensionY; iy++)
			{
				// y runs from 1 at row 0 down to 0 at the top row, where thetaY 0 gives the normal
				// (0,1,0). Those top-row writes all land on TopVertex through the indexer, before
				// the final assignment after the loop.
				float y = 1 - (iy * yStep);
				float thetaY = y * r90;
				float cosTy = Mathf.Cos(thetaY);
				float sinTy = Mathf.Sin(thetaY);

				for (int ix = 0; ix < DimensionX; ix++)
				{
					float thetaX = angle + (ix * xStep * radialLength);
					float cosTx = Mathf.Cos(thetaX);
					float sinTx = Mathf.Sin(thetaX);

					this[ix, iy].Parent.Normal = (new Vector3(cosTx * sinTy, cosTy, sinTy * sinTx)) * sign;

				}
			}

			TopVertex.Parent.Normal = Vector3.up * sign;

		}

		public void SetRadiusAndPos(float radius, Vector3 originPos, bool flipNormals)
		{
			Radius = radius;
			float sign = flipNormals ? -1 : 1;

			Origin = originPos;

			for (int i = 0; i < mapVertices.Length; i++)
			{
				// Multiplying by sign again undoes the flip baked into the normal, so the
				// positions stay on the sphere's outside. This needs the same flipNormals that was
				// passed to SetPositionParams.
				mapVertices[i].Parent.Position = Origin + mapVertices[i].Parent.Normal * sign * radius;
			}

			TopVertex.Parent.Position = new Vector3(Origin.x, Origin.y + radius, Origin.z);
		}

		public void SetMapParams(float angle, float radialLength, Vector2 origin, float radius)
		{

			for (int iy = 0; iy < DimensionY - 1; iy++)
			{
				float y = 1 - (iy * yStep);
				for (int ix = 0; ix < DimensionX; ix++)
				{

					float theta = angle + (ix * xStep * radialLength);
					float x = Mathf.Cos(theta);
					float z = Mathf.Sin(theta);

					MapVertex v = this[ix, iy];

					// Rows shrink linearly toward the centre: with segmentCount 4, row 0 sits at
					// radius and row 3 at 0.25 times radius, while TopVertex takes the centre
					// itself.
					v.UV = origin + (new Vector2(x, z) * y * radius);

				}
			}

			TopVertex.UV = origin;
		}

		public void SetMapParams(Matrix2d tm)
		{

			Vector2 midPoint = new Vector2(Origin.x, Origin.z);
			// Reuses Angle and RadialLength from SetPositionParams and Origin and Radius from
			// SetRadiusAndPos, so both must have run before this.
			SetMapParams(Angle, RadialLength, midPoint, Radius * r90);

			for (int i = 0; i < mapVertices.Length; i++)
			{
				mapVertices[i].UV = mapVertices[i].UV * tm;
			}

			TopVertex.UV = TopVertex.UV * tm;
		}

		public void SetFilletCornerUVParamsMirroredY(FilletCorner source, float yOffset)
		{
			for (int i = 0; i < mapVertices.Length; i++)
			{
				mapVertices[i].UV = source.mapVertices[i].UV;
				// Reflects v about yOffset / 2: a copied v of 0.3 with yOffset 1 becomes 0.7.
				// Indices pair one to one, so source needs at least as many vertices as this
				// corner.
				mapVertices[i].UV.y = (-mapVertices[i].UV.y) + yOffset;
			}

			TopVertex.UV = source.TopVertex.UV;
			TopVertex.UV.y = (-TopVertex.UV.y) + yOffset;

		}

		public override MapVertex this[int x, int y]
		{
			get
			{
				if (y >= DimensionY - 1) return TopVertex;

				return mapVertices[(y * DimensionX) + x];
			}
		}
	}

}
