/*
 * Holds a cone's top and bottom radii. UpdateConeParams clamps each changed radius to 0–64, caches
 * it, and only ever sets the caller's changed flag to true.
 */
using UnityEngine;
namespace ExtendedPrimitives {
	public class ConePrimitive : ExtendedPrimitive {
		public float TopRadius = 0.05f;
		public float BottomRadius = 0.7f;

		float _topRadius;
		float _bottomRadius;

		public void UpdateConeParams( ref bool changed ) {
			if ( TopRadius != _topRadius ) {
				TopRadius = Mathf.Clamp( TopRadius, 0, 64 );
				_topRadius = TopRadius;
				changed = true;
			}

			if ( BottomRadius != _bottomRadius ) {
				BottomRadius = Mathf.Clamp( BottomRadius, 0, 64 );
				_bottomRadius = BottomRadius;
				changed = true;
			}
		}
	}
}
