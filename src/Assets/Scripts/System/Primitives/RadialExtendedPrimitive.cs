/*
 * Adds a swept Angle, clamped to 0..360, to ExtendedPrimitive, along with change detection and a
 * way to change the angle while keeping its middle fixed.
 */
using UnityEngine;

namespace ExtendedPrimitives
{
    public class RadialExtendedPrimitive : ExtendedPrimitive
    {
        /// <summary>
        /// angular Length
        /// </summary>
        public float Angle = 270;
        private float _angle;

        public RadialExtendedPrimitive() : base()
        {
        }

        internal void UpdateRadialParams(ref bool sizeChanged)
        {
            // Clamps and records Angle only when it differs from the last applied value, then
            // flags a size change.
            if (_angle != Angle)
            {
                Angle = Mathf.Clamp(Angle, 0, 360f);
                _angle = Angle;
                sizeChanged = true;
            }
        }

        public void SetAngleAboutCenter(float newAngle)
        {
            Vector3 curT = transform.localEulerAngles;
            // Turning by half the change keeps the sweep's centre line in place; for example,
            // going from 270 to 180 yaws the object by -45 degrees. Angle is set unclamped here
            // and clamped on the next UpdateRadialParams.
            float deltaAngle = newAngle - Angle;
            transform.localEulerAngles = new Vector3(curT.x, curT.y + deltaAngle / 2, curT.z);
            Angle = newAngle;
        }
    }
}
