/*
 * Works out a fillet of radius filletRadius inside a circle of radius circleRadius. Its centre
 * lies circleRadius - filletRadius from the origin, turned from lineAngle by the asin offset.
 */
using UnityEngine;
namespace ExtendedPrimitives {
	public class CircleRadiusFilletArc : ElementsBase {
		public Vector3 FilletCenter;
		public float AngularLength;
		public float AngleFrom;
		public float EndLineAngle;
		public float FilletRadius;

		public void SetParams( Vector3 circleCenter, float circleRadius, float lineAngle, float filletRadius, Vector2 sign ) {
			FilletRadius = filletRadius;
			float fc = circleRadius - filletRadius;
			// Needs filletRadius at most half of circleRadius, since a larger value puts Asin's
			// argument above 1 and gives NaN.
			float fLength = Mathf.Asin( filletRadius / (circleRadius - filletRadius) ) * sign.x;
			EndLineAngle = lineAngle + fLength;
			FilletCenter.x = Mathf.Cos( lineAngle + fLength ) * fc;
			FilletCenter.z = Mathf.Sin( lineAngle + fLength ) * fc;
			AngularLength = (ElementsBase.r180 + fLength * sign.x) * sign.x;
			AngleFrom = (lineAngle + ElementsBase.r270 * sign.x);
		}
	}
}
