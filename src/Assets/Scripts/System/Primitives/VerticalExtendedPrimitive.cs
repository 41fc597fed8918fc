/*
 * Adds an overridable SetRadius hook to ExtendedPrimitive; by default it does nothing.
 */
using UnityEngine;

namespace ExtendedPrimitives
{
    public class VerticalExtendedPrimitive : ExtendedPrimitive
    {
        public VerticalExtendedPrimitive() : base()
        {
        }

        public virtual void SetRadius(float radius)
        {
        }
    }
}
