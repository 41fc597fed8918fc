/*
 * Computes the centre, start angle and angular length of a fillet arc between two rays that meet
 * at a point in the XZ plane.
 */
using UnityEngine;

namespace ExtendedPrimitives
{
    public class RadiusRadiusFilletArc : ElementsBase
    {
        public float AngularLength, StartAngle;
        public Vector3 Center;
        private float fstep;

        public RadiusRadiusFilletArc() : base()
        {
        }

        public void SetParams(Vector3 lineIntersection, float angleFrom,
            float angleTo, float filletRadius)
        {
            // Wraps the signed angle between the rays into (-π, π]; for example, 0 to 3π/2 becomes
            // -π/2. The rays must not coincide, or the sine below is zero.
            float angularLength = Mathf.Repeat(angleTo - angleFrom, Mathf.PI * 2f);
            if (angularLength > Mathf.PI) angularLength -= Mathf.PI * 2f;
            if (angularLength < 0f)
                StartAngle = angleFrom + Mathf.PI / 2f;
            else
                StartAngle = angleTo + Mathf.PI / 2f;

            // Example: rays at 0 and π/2 with radius 1 give AngularLength π/2, StartAngle π, and a
            // centre distance of 1/sin(π/4), about 1.414, along π/4. Center is therefore
            // lineIntersection + (1, 0, 1).
            AngularLength = Mathf.PI - Mathf.Abs(angularLength);
            float centerDistance = filletRadius / Mathf.Sin(angularLength / 2);
            float bisectorAngle = angleFrom + angularLength / 2 + (angularLength > 0 ? 0 : Mathf.PI);
            Vector3 toCenter = new Vector3(Mathf.Cos(bisectorAngle) * centerDistance, 0f, Mathf.Sin(bisectorAngle) * centerDistance);
            Center = lineIntersection + toCenter;
        }
    }
}
