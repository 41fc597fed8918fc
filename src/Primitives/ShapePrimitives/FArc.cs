/*
 * FArcXY and FArcXZ describe a fillet of the given radius tangent to both sides of a corner, one
 * in the XY plane and one in the XZ plane. Set derives the fillet centre and sweep from the side
 * angles, and must run before GetPoint. GetPoint samples the fillet for t from 0 to 1, and
 * DrawGizmo traces it with debug lines in 32 or 64 segments.
 */
using UnityEngine;

namespace ExtendedPrimitives {
	public struct FArcXY {
		public Vector3 Corner;
		public float Radius;
		public float AngleFrom;
		public float AngleTo;

		public float AngularLength;
		public float FilletAngularLength;

		public Vector3 center;
		float FilletAngleFrom;

		public void Set( Vector3 corner, float angleFrom, float angleTo, float radius ) {
			Corner = corner;
			Radius = radius;
			AngleFrom = angleFrom;
			AngleTo = angleTo;

			AngularLength = AngleTo - AngleFrom;
			float halfAngularLength = AngularLength / 2;

			float a = AngleFrom + halfAngularLength;
			// The centre lies on the bisector at Radius/sin(half angle) from the corner. Example:
			// sides at 0 and 90° give half 45° and l ≈ 1.414·Radius, so the centre is at (Radius,
			// Radius) from the corner. When angleFrom equals angleTo, the sine is zero and l is
			// infinite.
			float l = Radius / Mathf.Sin( halfAngularLength );
			center = new Vector3( 
				corner.x + Mathf.Cos( a ) * l,
				corner.y + Mathf.Sin( a ) * l,
				0 );

			// In the 90° example the sweep is 180° - 90° = 90°, starting at 90° + 90° = 180°.
			// GetPoint(0) is then (0, Radius) on the 90° side, and GetPoint(1) is (Radius, 0) on
			// the 0° side.
			FilletAngularLength = Mathf.PI - AngularLength;
			FilletAngleFrom = AngleTo + Mathf.PI / 2f;
		}

		public void DrawGizmo() {
			float div = 1f / 32f;
			for ( int i = 0; i < 32; i++ ) {
				float s = i * div;
				float e = (i + 1) * div;
				Color col = Color.Lerp( Color.gray, Color.green, s );
				Debug.DrawLine( GetPoint( s ), GetPoint( e ), col );
			}
			Debug.DrawLine( GetPoint( 0f ), center, Color.gray );
			Debug.DrawLine( GetPoint( 1f ), center, Color.green );
		}
		public Vector3 GetPoint(float t) {
			float a = FilletAngleFrom + t * FilletAngularLength;
			float x = center.x + Mathf.Cos( a ) * Radius;
			float y = center.y + Mathf.Sin( a ) * Radius;
			return new Vector3( x, y, 0 );
		}

		/// <summary>
		/// Also writes the unit direction from the centre to the point, used as the outward normal.
		/// </summary>
		public Vector3 GetPoint( float t, ref Vector3 normal ) {
			float a = FilletAngleFrom + t * FilletAngularLength;
			normal.x = Mathf.Cos( a );
			normal.y = Mathf.Sin( a );
			float x = center.x + normal.x * Radius;
			float y = center.y + normal.y * Radius;
			return new Vector3( x, y, 0 );
		}
	}

	public struct FArcXZ {
		public Vector3 Corner;
		public float Radius;
		public float AngleFrom;
		public float AngleTo;

		public float AngularLength;
		public float FilletAngularLength;

		public Vector3 center;
		public float FilletAngleFrom;

		public void Set( Vector3 corner, float angleFrom, float angleTo, float radius ) {
			Corner = corner;
			Radius = radius;
			AngleFrom = angleFrom;
			AngleTo = angleTo;

			AngularLength = AngleTo - AngleFrom;
			float halfAngularLength = AngularLength / 2;

			float a = AngleFrom + halfAngularLength;
			float l = Radius / Mathf.Sin( halfAngularLength );
			center = new Vector3( 
				corner.x + Mathf.Cos( a ) * l,
				Corner.y,
				corner.z + Mathf.Sin( a ) * l
				);

			// The XZ variant keeps the corner's y for the centre and for every sampled point.
			FilletAngularLength = Mathf.PI - AngularLength;
			FilletAngleFrom = AngleTo + Mathf.PI / 2f;
		}

		public void DrawGizmo() {
			float div = 1f / 64f;
			for(int i = 0; i < 64; i++) {
				float s = i * div;
				float e = (i + 1) * div;
				Color col = Color.Lerp( Color.gray, Color.red, s );
				Debug.DrawLine( GetPoint( s ), GetPoint( e ), col );
			}
			Debug.DrawLine( GetPoint( 0f ), center, Color.gray );
			Debug.DrawLine( GetPoint( 1f ), center, Color.red );
		}

		public Vector3 GetPoint( float t ) {
			float a = FilletAngleFrom + t * FilletAngularLength;
			float x = center.x + Mathf.Cos( a ) * Radius;
			float z = center.z + Mathf.Sin( a ) * Radius;
			return new Vector3( x, Corner.y, z );
		}
	}
}
