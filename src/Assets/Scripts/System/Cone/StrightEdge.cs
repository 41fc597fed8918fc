/*
 * Builds a two-column strip of quads between two columns of existing vertices. It makes new
 * MapVertex objects that share the given Parent positions, so the strip carries its own UVs. The
 * SetUVSize methods lay UVs over the strip directly, through a matrix, or with the axes swapped.
 */
using UnityEngine;

namespace ExtendedPrimitives
{
    public class StrightEdge : ElementsBase
    {
        public StrightEdge(ExtendedPrimitive _base, MapVertex[] startPosVerts,
            MapVertex[] endPosVerts, bool flipNormals)
        {
            // The row count comes from startPosVerts. endPosVerts needs at least as many entries,
            // and at least two rows are needed for yStep to be finite.
            DimensionY = startPosVerts.Length;
            DimensionX = 2;
            mapVertices = new MapVertex[DimensionX * DimensionY];
            yStep = 1f / (DimensionY - 1);
            xStep = 1f;
            int index = _base.mapVertices.Count;
            for (int i = 0; i < DimensionY; i++)
            {
                MapVertex mapVertex = new MapVertex(ref index);
                mapVertex.Parent = startPosVerts[i].Parent;
                // Vertices are stored in pairs per row: the start vertex at 2i and the end vertex
                // at 2i + 1.
                mapVertices[i * 2] = mapVertex;
                _base.mapVertices.Add(mapVertex);
                mapVertex = new MapVertex(ref index);
                mapVertex.Parent = endPosVerts[i].Parent;
                mapVertices[i * 2 + 1] = mapVertex;
                _base.mapVertices.Add(mapVertex);
            }
            for (int y = 0; y < DimensionY - 1; y++)
            {
                // Adds one quad per pair of adjacent rows; flipNormals is passed through to
                // AddPQuad.
                _base.AddPQuad(this[0, y], this[0, y + 1],
                    this[1, y + 1], this[1, y], flipNormals);

            }
        }

        public void SetUVSize(Vector2 origin, Vector2 size)
        {
            for (int y = 0; y < DimensionY; y++)
            {
                for (int x = 0; x < DimensionX; x++)
                {
                    // The strip fills the rectangle from origin to origin + size, with the two
                    // columns along U and the rows along V.
                    this[x, y].UV = origin + new Vector2(size.x * x * xStep, size.y * y * yStep);
                }
            }
        }
        public void SetUVSize(Matrix2d tm)
        {
            for (int y = 0; y < DimensionY; y++)
            {
                for (int x = 0; x < DimensionX; x++)
                {
                    this[x, y].UV = tm.MultiplyPoint(new Vector2(x * xStep, y * yStep));
                }
            }
        }
        public void SetUVSizeSwapXY(Vector2 origin, Vector2 size)
        {
            for (int y = 0; y < DimensionY; y++)
            {
                for (int x = 0; x < DimensionX; x++)
                {
                    // Swapped: the rows run along U and the two columns along V.
                    this[x, y].UV = origin + new Vector2(size.x * y * yStep, size.y * x * xStep);
                }
            }
        }
    }
}
