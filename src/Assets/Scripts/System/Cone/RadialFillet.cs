/*
 * Revolves a two-line fillet profile around the Y axis into a grid of vertices. The constructor
 * registers the grid's vertices in the owning primitive and adds one quad per cell. SetSizeParams
 * samples a LineLineFillet at each row and rotates those samples to every column. SetMapParams
 * assigns UVs from the unit grid through a 2D matrix.
 */
using UnityEngine;

namespace ExtendedPrimitives
{
    public class RadialFillet : ElementsBase
    {
        /// <summary>
        /// Created by SetSizeParams and null until then; Cone's UV layout reads its Length.
        /// </summary>
        public LineLineFillet fillet;

        public RadialFillet(ExtendedPrimitive _base, int radialSegments,
            int filletSegments, bool flipNormals) : base()
        {
            // Columns run around the axis and rows along the profile. The last column gets its own
            // vertices at angle r360, so U can reach 1 without sharing the first column's UVs.
            DimensionX = radialSegments + 1;
            DimensionY = filletSegments + 1;
            mapVertices = new MapVertex[DimensionX * DimensionY];
            int index = _base.mapVertices.Count;
            for (int i = 0; i < mapVertices.Length; i++)
            {
                mapVertices[i] = new MapVertex(ref index);
                mapVertices[i].Parent = new PositionVertex();
                _base.mapVertices.Add(mapVertices[i]);
            }
            // These steps turn grid indices into 0..1 parameters; for example, 8 fillet segments
            // give yStep 0.125.
            xStep = 1f / (radialSegments);
            yStep = 1f / (filletSegments);
            for (int y = 0; y < DimensionY - 1; y++)
                for (int x = 0; x < DimensionX - 1; x++)
                {
                    _base.AddPQuad(this[x + 1, y], this[x + 1, y + 1],
                        this[x, y + 1], this[x, y], flipNormals);
                }

            profilePos = new Vector3[DimensionY];
            profileNormals = new Vector3[DimensionY];
        }

        public void SetSizeParams(Vector2 corner, float angleFrom, float angularLength,
            float filletRadius, bool flipNormals)
        {
            fillet = new LineLineFillet(corner, angleFrom, angularLength, filletRadius);
            // Flipping negates every profile normal and leaves the positions unchanged.
            float flip = flipNormals ? -1f : 1f;
            for (int i = 0; i < profilePos.Length; i++)
            {
                // GetXY returns the point at parameter i times yStep and writes its normal into
                // the array slot.
                profilePos[i] = fillet.GetXY(i * yStep, ref profileNormals[i]);
                profileNormals[i] = profileNormals[i] * flip;
            }
            for (int x = 0; x < DimensionX; x++)
            {
                // Column angle r runs from 0 at x = 0 to r360 at the last column. r1 lies r90
                // further on and carries the profile's z.
                float r = x * xStep * r360;
                float r1 = r + r90;
                float cos = Mathf.Cos(r);
                float sin = Mathf.Sin(r);
                float cos1 = Mathf.Cos(r1);
                float sin1 = Mathf.Sin(r1);
                for (int y = 0; y < DimensionY; y++)
                {
                    Vector3 v1 = profilePos[y];
                    Vector3 n1 = profileNormals[y];
                    Vector3 newPos = Vector3.zero;
                    // Rotation about Y: the profile's x goes along (cos r, sin r), its negated z
                    // goes along the r1 direction, and y is unchanged.
                    newPos.x = cos * v1.x + cos1 * -v1.z;
                    newPos.y = v1.y;
                    newPos.z = sin * v1.x + sin1 * -v1.z;
                    Vector3 newNorm = Vector3.zero;
                    newNorm.x = cos * n1.x + cos1 * -n1.z;
                    newNorm.y = n1.y;
                    newNorm.z = sin * n1.x + sin1 * -n1.z;
                    this[x, y].Parent.Position = newPos;
                    this[x, y].Parent.Normal = newNorm;
                }
            }
        }

        public void SetMapParams(Matrix2d tm)
        {
            for (int x = 0; x < DimensionX; x++)
            {
                for (int y = 0; y < DimensionY; y++)
                {
                    Vector2 XY = new Vector2(x * xStep, y * yStep);
                    this[x, y].UV = tm.MultiplyPoint(XY);
                }
            }
        }

        private Vector3[] profilePos;
        private Vector3[] profileNormals;
    }
}
