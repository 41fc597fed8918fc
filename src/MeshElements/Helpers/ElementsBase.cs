/*
 * Stores a grid of MapVertex entries in row-major order, DimensionX per row and DimensionY rows,
 * and offers the indexer, edge accessors and corner accessors that read it. The transform methods
 * fill this grid from a source element with the same layout by mirroring or rotating its positions
 * and normals. The UV methods edit the UVs of this grid in place. Position and normal are written
 * through each vertex's Parent, so any MapVertex sharing that PositionVertex sees the change too.
 */
using UnityEngine;

namespace ExtendedPrimitives {
	public class ElementsBase {
		public int DimensionX;
		public int DimensionY;

		public float xStep;
		public float yStep;

		public MapVertex[] mapVertices;

		internal const float r90 = 1.5707963f;
		internal const float r180 = 3.1415925f;
		internal const float r270 = 4.712389f;
		internal const float r360 = 6.283185f;

		/// <summary>
		/// Source and this element must have at least the same dimensions. Example: a source y of
		/// 0.3 with yOffset 1 becomes 1 - 0.3 = 0.7, and the normal's y is negated without the
		/// offset.
		/// </summary>
		public void SetParamsMirroredY( ElementsBase source, float yOffset ) {
			for ( int j = 0; j < DimensionY; j++ ) {
				for ( int i = 0; i < DimensionX; i++ ) {
					var p1 = source[i, j];
					var pos = p1.Parent.Position;
					pos.y *= -1f;
					pos.y += yOffset;

					var p0 = this[i, j];
					p0.Parent.Position = pos;

					var normal = p1.Parent.Normal;
					normal.y *= -1f;
					p0.Parent.Normal = normal;
				}
			}
		}

		/// <summary>
		/// Copies each UV from the same index in source, then reflects v about zero and shifts it.
		/// Example: v 0.2 with offset 1 becomes 0.8.
		/// </summary>
		public virtual void SetUVParamsMirroredY( ElementsBase source, float yOffset ) {
			for ( int i = 0; i < mapVertices.Length; i++ ) {
				mapVertices[i].UV = source.mapVertices[i].UV;
				mapVertices[i].UV.y = -mapVertices[i].UV.y + yOffset;
			}
		}
		public virtual void SetUVOffset(Vector2 offset) {
			for ( int i = 0; i < mapVertices.Length; i++ ) {
				mapVertices[i].UV = mapVertices[i].UV + offset;
			}
		}
		public virtual void FlipUV() {
			for ( int i = 0; i < mapVertices.Length; i++ ) {
				mapVertices[i].UV.y *= -1f;
			}
		}

		/// <summary>
		/// Negates z, then rotates in the XZ plane by angle, because cos(angle+90°) = -sin(angle)
		/// and sin(angle+90°) = cos(angle). At angle 0 a point (x, y, z) becomes about (x, y, -z).
		/// Normals get the same treatment, and y is kept.
		/// </summary>
		public void SetSizeParamsMirroredZ( ElementsBase source, float angle ) {
			float start = angle + r90;
			float c = Mathf.Cos( angle );
			float s = Mathf.Sin( angle );
			float cs = Mathf.Cos( start );
			float ss = Mathf.Sin( start );

			for ( int i = 0; i < mapVertices.Length; i++ ) {
				var sp = source.mapVertices[i].Parent.Position;
				var sn = source.mapVertices[i].Parent.Normal;
				Vector3 dp;
				dp.x = c * sp.x + cs * -sp.z;
				dp.y = sp.y;
				dp.z = s * sp.x + ss * -sp.z;
				Vector3 dn;
				dn.x = c * sn.x + cs * -sn.z;
				dn.y = sn.y;
				dn.z = s * sn.x + ss * -sn.z;
				mapVertices[i].Parent.Position = dp;
				mapVertices[i].Parent.Normal = dn;
			}
		}
		/// <summary>
		/// Same rotation about the y axis as the mirrored version but without negating z. At angle
		/// 0 the points are copied about unchanged, and at 90° (1, 0, 0) maps to about (0, 0, 1).
		/// </summary>
		public void SetSizeParamsRotate( ElementsBase source, float angle ) {
			float start = angle + r90;
			float c = Mathf.Cos( angle );
			float s = Mathf.Sin( angle );
			float cs = Mathf.Cos( start );
			float ss = Mathf.Sin( start );
			for ( int i = 0; i < mapVertices.Length; i++ ) {
				var sp = source.mapVertices[i].Parent.Position;
				var sn = source.mapVertices[i].Parent.Normal;
				Vector3 dp;
				dp.x = c * sp.x + cs * sp.z;
				dp.y = sp.y;
				dp.z = s * sp.x + ss * sp.z;
				Vector3 dn;
				dn.x = c * sn.x + cs * sn.z;
				dn.y = sn.y;
				dn.z = s * sn.x + ss * sn.z;
				mapVertices[i].Parent.Position = dp;
				mapVertices[i].Parent.Normal = dn;
			}
		}


		/// <summary>
		/// Example: with DimensionX 4, element (1, 2) is at index 2*4+1 = 9. There is no bounds
		/// check beyond the array's own.
		/// </summary>
		public virtual MapVertex this[int x, int y] {
			get { return mapVertices[y * DimensionX + x]; }
		}

		/// <summary>
		/// Each edge accessor builds a new array on every call, but the array holds the same
		/// MapVertex objects as the grid. This one is column x=0, bottom to top.
		/// </summary>
		public MapVertex[] LeftArc {
			get {
				var v = new MapVertex[DimensionY];
				for ( int i = 0; i < v.Length; i++ )
					v[i] = this[0, i];
				return v;
			}
		}

		public MapVertex[] RightArc {
			get {
				var v = new MapVertex[DimensionY];
				for ( int i = 0; i < v.Length; i++ )
					v[i] = this[DimensionX - 1, i];
				return v;
			}
		}

		/// <summary>
		/// Rightmost column ordered top to bottom, which is the reverse of RightArc.
		/// </summary>
		public MapVertex[] RightArcReverse {
			get {
				var v = new MapVertex[DimensionY];
				for ( int i = 0; i < v.Length; i++ )
					v[i] = this[DimensionX - 1, DimensionY - i - 1];
				return v;
			}
		}

		public MapVertex[] TopArc {
			get {
				var v = new MapVertex[DimensionX];
				for ( int i = 0; i < v.Length; i++ )
					v[i] = this[i, DimensionY - 1];
				return v;
			}
		}

		public MapVertex[] TopArcReverse {
			get {
				var v = new MapVertex[DimensionX];
				for ( int i = 0; i < v.Length; i++ )
					v[i] = this[DimensionX - i - 1, DimensionY - 1];
				return v;
			}
		}

		public MapVertex[] BottomArc {
			get {
				var v = new MapVertex[DimensionX];
				for ( int i = 0; i < v.Length; i++ )
					v[i] = this[i, 0];
				return v;
			}
		}

		public MapVertex FirstBottom {
			get { return this[0, 0]; }
		}

		public MapVertex LastBottom {
			get { return this[DimensionX - 1, 0]; }
		}

		public MapVertex FirstTop {
			get { return this[0, DimensionY - 1]; }
		}

		public MapVertex LastTop {
			get { return this[DimensionX - 1, DimensionY - 1]; }
		}
	}
}
