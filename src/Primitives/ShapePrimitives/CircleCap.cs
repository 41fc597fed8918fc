/*
 * Closes a ring of vertices with a triangle fan around a new centre vertex. Each outer entry gets
 * its own MapVertex that shares the ring's PositionVertex but carries a separate UV. All of them
 * are appended to the base list with consecutive indices.
 */
using UnityEngine;

namespace ExtendedPrimitives {
	public class CircleCap : ElementsBase {
		MapVertex center;

		public CircleCap( ExtendedPrimitive _base, MapVertex[] outer, bool flipNormals ) {
			DimensionX = outer.Length;
			mapVertices = new MapVertex[outer.Length];
			int localIdx = _base.mapVertices.Count;
			center = new MapVertex( ref localIdx );
			center.Parent = new PositionVertex();
			_base.mapVertices.Add( center );
			for ( int i = 0; i < DimensionX; i++ ) {
				mapVertices[i] = new MapVertex( ref localIdx );
				mapVertices[i].Parent = outer[i].Parent;
				_base.mapVertices.Add( mapVertices[i] );
			}
			// Triangle i is (ring i, centre, ring i+1), so n ring vertices give n-1 triangles.
			for ( int i = 0; i < DimensionX - 1; i++ )
				_base.AddPTris( mapVertices[i], center, mapVertices[i + 1], flipNormals );
			// With n ring vertices, index n-1 maps to a full turn in SetMapParams. Example: n 9
			// gives a step of 0.125, and i 2 lands at 90°.
			xStep = 1.0f / (outer.Length - 1);
		}
		public void SetSizeParams( float yPos, bool flipNormals ) {
			center.Parent.Position = new Vector3(0, yPos, 0);
			float normalSign = flipNormals ? -1 : 1;
			center.Parent.Normal = new Vector3(0, normalSign, 0);
		}
		public void SetMapParams( Matrix2d tm ) {
			center.UV = tm.Position;
			for ( int i = 0; i < DimensionX; i++ ) {
				float a = (i * xStep) * r360;
				Vector2 v = new Vector2( Mathf.Cos( a ), Mathf.Sin( a ) );
				mapVertices[i].UV = tm.MultiplyPoint( v );
			}
		}
	}
}
