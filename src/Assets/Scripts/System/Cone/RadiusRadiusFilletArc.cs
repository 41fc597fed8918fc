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
            float angularLength = Mathf.Repeat(angleTo - angleFrom, Mathf.PI * 2f);
            if (angularLength > Mathf.PI) angularLength -= Mathf.PI * 2f;
            if (angularLength < 0f)
                StartAngle = angleFrom + Mathf.PI / 2f;
            else
                StartAngle = angleTo + Mathf.PI / 2f;

            AngularLength = Mathf.PI - Mathf.Abs(angularLength);
            float z = filletRadius / Mathf.Sin(angularLength / 2);
            float divB_MdivID = angleFrom + angularLength / 2 + (angularLength > 0 ? 0 : Mathf.PI);
            Vector3 vector3 = new Vector3(Mathf.Cos(divB_MdivID) * z, 0f, Mathf.Sin(divB_MdivID) * z);
            Center = lineIntersection + vector3;
        }
    }
}
