/*
 * Builds a grid of vertices that sweeps a fillet profile around the Y axis between two existing
 * columns of vertices. The constructor registers the grid in the owning primitive's mapVertices,
 * ties the first and last columns to the start and end vertices' Parent positions, and emits one
 * quad per cell. SetSizeParams then positions only the inner columns from the current start
 * positions, so the edge vertices must be sized first. SetUVParams maps the unit grid through a 2D
 * matrix.
 */
using UnityEngine;

namespace ExtendedPrimitives
{
    public class PieOuterFillet : ElementsBase
    {
        public PieOuterFillet(ExtendedPrimitive _base, int radiusSegments,
            int filletSegments, MapVertex[] startPosVerts, MapVertex[] endPosVerts,
            bool flipNormals) : base()
        {
            // Rows follow the fillet profile and columns follow the sweep. For example, 4 radius
            // segments and 2 fillet segments give a 5 by 3 grid: 15 vertices and 8 quads.
            DimensionY = filletSegments + 1;
            DimensionX = radiusSegments + 1;
            yStep = 1f / (filletSegments);
            xStep = 1f / (radiusSegments);
            profilePos = new Vector3[DimensionY];
            profileNorms = new Vector3[DimensionY];
            profileAngleFrom = new float[DimensionY];
            profileAngularLength = new float[DimensionY];
            StartPosVerts = startPosVerts;
            mapVertices = new MapVertex[DimensionX * DimensionY];
            // MapVertex takes the running index by ref, starting from the base's current vertex
            // count.
            int index = _base.mapVertices.Count;
            for (int i = 0; i < mapVertices.Length; i++)
            {
                mapVertices[i] = new MapVertex(ref index);
                mapVertices[i].Parent = new PositionVertex();
                _base.mapVertices.Add(mapVertices[i]);
            }
            for (int i = 0; i < DimensionY; i++)
            {
                // The edge columns share Parent with the given vertices, so they move with them
                // and SetSizeParams leaves them alone.
                this[0, i].Parent = startPosVerts[i].Parent;
                this[DimensionX - 1, i].Parent = endPosVerts[i].Parent;
            }
            for (int x = 0; x < DimensionX - 1; x++)
                for (int y = 0; y < DimensionY - 1; y++)
                {
                    _base.AddPQuad(this[x, y], this[x + 1, y],
                        this[x+1, y+1], this[x, y+1], !flipNormals);
                }
        }

        public void SetSizeParams(float yTop, float radius,
            float fRadius, float sRadius,
            float pieA, bool flipNormal)
        {
            for (int y = 0; y < DimensionY; y++)
            {
                // Each row's profile point is taken from the start edge, moved outward in x and
                // flattened to z = 0. The shift x - sqrt(x² - sRadius²) requires |x| >= sRadius;
                // for example, x 1 and sRadius 0.6 give a shift of 0.2, so x becomes 1.2.
                profilePos[y] = StartPosVerts[y].Parent.Position;
                float filletOffset = StartPosVerts[y].Parent.Position.x -
                    Mathf.Sqrt(StartPosVerts[y].Parent.Position.x *
                    StartPosVerts[y].Parent.Position.x - sRadius * sRadius);
                profilePos[y].x += filletOffset;
                profilePos[y].z = 0;

                profileNorms[y] = StartPosVerts[y].Parent.Normal;
                // Angle of the start vertex around Y. The sweep covers pieA minus twice that
                // angle, so each row stops as far short of pieA as it began past 0.
                profileAngleFrom[y] = Mathf.Atan2(StartPosVerts[y].Parent.Position.z,
                    StartPosVerts[y].Parent.Position.x);
                profileAngularLength[y] = pieA - profileAngleFrom[y] * 2;
            }
            // Only column 0 (forward) and column 2 (right) are replaced, so column 1 stays the Y
            // axis and the matrix rotates about Y.
            Matrix4x4 matrix = Matrix4x4.identity;
            for (int y = 0; y < DimensionY; y++)
            {
                // Edge columns are skipped because they share parents with the start and end
                // vertices. For example, with xStep 0.25, columns 1 to 3 sit at 25, 50 and 75
                // percent of the row's sweep.
                for (int x = 1; x < DimensionX - 1; x++)
                {
                    float angleFrom = profileAngleFrom[y];
                    float length = profileAngularLength[y];
                    float angle = angleFrom + x * xStep * length;
                    float rangle = angle + r90;
                    Vector3 right = new Vector3(Mathf.Cos(rangle), 0f, Mathf.Sin(rangle));
                    Vector3 forward = new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle));
                    matrix.SetColumn(0, forward);
                    matrix.SetColumn(2, right);
                    this[x, y].Parent.Position = matrix.MultiplyVector(profilePos[y]);
                    this[x, y].Parent.Normal = matrix.MultiplyVector(profileNorms[y]);
                }
            }
        }

        public void SetUVParams(Matrix2d m)
        {
            for (int y = 0; y < DimensionY; y++)
            {
                for (int x = 0; x < DimensionX; x++)
                {
                    // UVs are set on every column, edges included, because each MapVertex keeps
                    // its own UV even when its parent is shared.
                    this[x, y].UV = m.MultiplyPoint(new Vector2(x * xStep, y * yStep));
                }
            } 
        }

        /// <summary>
        /// Row-major layout: vertex (x, y) is stored at y * DimensionX + x.
        /// </summary>
        public override MapVertex this[int x, int y]
        {
            get
            {
                return mapVertices[y * DimensionX + x];
            }
        }

        private Vector3[] profilePos;
        private Vector3[] profileNorms;
        private float[] profileAngleFrom;
        private float[] profileAngularLength;
        private MapVertex[] StartPosVerts;
    }
}
