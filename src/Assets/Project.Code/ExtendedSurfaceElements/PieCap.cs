/*
 * Stitches an inner row and a longer outer row of existing position vertices into a flat strip. It
 * creates its own map vertices, which share those positions but carry separate UVs. SetUVParams
 * then projects the shared positions' x and z through a 2D matrix, so the positions must be set
 * first.
 */
using UnityEngine;

namespace ExtendedPrimitives
{
	public class PieCap : ElementsBase
	{
		int innerDimension;
		int outerDimension;

		public PieCap(ExtendedPrimitive _base, MapVertex[] innerVertices, MapVertex[] outerVertices, bool flipNormals)
		{
			mapVertices = new MapVertex[innerVertices.Length + outerVertices.Length];

			this.innerDimension = innerVertices.Length;
			this.outerDimension = outerVertices.Length;

			int index = _base.mapVertices.Count;

			int vIndex = 0;
			for (int i = 0; i < innerVertices.Length; i++)
			{
				mapVertices[vIndex] = new MapVertex(ref index);
				mapVertices[vIndex].Parent = innerVertices[i].Parent;
				_base.mapVertices.Add(mapVertices[vIndex]);
				vIndex++;
			}

			for (int i = 0; i < outerVertices.Length; i++)
			{
				mapVertices[vIndex] = new MapVertex(ref index);
				mapVertices[vIndex].Parent = outerVertices[i].Parent;
				_base.mapVertices.Add(mapVertices[vIndex]);
				vIndex++;
			}

			// Outer edges beyond the inner count are split between fans at both ends. With 3 inner
			// and 7 outer vertices, 2 triangles fan from inner vertex 0, 2 quads follow, and 2
			// triangles fan from the last inner vertex.
			int maxCounter = (outerVertices.Length - innerVertices.Length) / 2;

			int outerIdx = 0;

			for (int add = 0; add < maxCounter; add++)
			{
				_base.AddPTris(this[outerIdx, 1], this[0, 0], this[outerIdx + 1, 1], flipNormals);
				outerIdx++;
			}

			for (int i = 0; i < innerDimension - 1; i++)
			{
				_base.AddPQuad(this[outerIdx, 1], this[i, 0], this[i + 1, 0], this[outerIdx + 1, 1], flipNormals);
				outerIdx++;
			}

			// Runs at least once and stops once outerIdx reaches the last outer vertex.
			while (true)
			{
				_base.AddPTris(this[outerIdx, 1], this[innerDimension - 1, 0], this[outerIdx + 1, 1], flipNormals);
				outerIdx++;

				if (outerIdx >= outerDimension - 1) break;
			}
		}

		public void SetUVParams(Matrix2d m)
		{

			for (int i = 0; i < mapVertices.Length; i++)
			{
				Vector3 pos = mapVertices[i].Parent.Position;

				mapVertices[i].UV = m.MultiplyPoint(new Vector2(pos.x, pos.z));
			}
		}

		public override MapVertex this[int x, int y]
		{
			get
			{
				// Inner vertices come first, so y 0 addresses the inner row and y 1 addresses the
				// outer row, offset by the inner count.
				return mapVertices[x + y * this.innerDimension];
			}
		}

	}

}
