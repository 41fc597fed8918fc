/*
 * Closes a ring of corner rows with a triangle fan around one new centre vertex. The rim reuses
 * the corners' own vertices, so only the centre's position, normal and UV belong to this cap.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ExtendedPrimitives
{
	public class NGonCap : ElementsBase
	{
		public MapVertex center;

		public NGonCap(ExtendedPrimitive _base, NGoinCorner[] corners, int cornerYidx, bool flipNormals)
		{
			int index = _base.mapVertices.Count;

			center = new MapVertex(ref index);
			center.Parent = new PositionVertex();
			_base.mapVertices.Add(center);


			List<MapVertex> vertices = new List<MapVertex>();
			for (int i = 0; i < corners.Length; i++)
			{
				for (int j = 0; j < corners[i].DimensionX; j++)
				{
					vertices.Add(corners[i][j, cornerYidx]);
				}
			}

			for (int i = 0; i < vertices.Count; i++)
			{
				// Wrapping with modulo joins the last rim vertex back to the first, which closes
				// the polygon.
				int j = (i + 1) % vertices.Count;

				_base.AddPTris(vertices[i], center, vertices[j], flipNormals);
			}
		}

		public void SetSizeParams(float yPos, int normalSign)
		{
			center.Parent.Position = new Vector3(0, yPos, 0);
			center.Parent.Normal = new Vector3(0, normalSign, 0);
		}

		public override void SetUVOffset(Vector2 offset)
		{
			center.UV += offset;
		}
	}

}
