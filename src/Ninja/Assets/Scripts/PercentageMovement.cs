/*
 * Makes a sprite follow a fraction of its target's movement since Init.
 */
using UnityEngine;

public class PercentageMovement : InGameEnvironmentBase
{
    public float percentage = 0;
    public Transform target;
    private Vector3 delay;
    private Vector3 startPosition;

    private void LateUpdate()
    {
        if (target == null)
            return;

        // Example: with percentage 0.5, a target 4 units lower than at Init puts this object 2
        // units lower.
        transform.position = ((target.position - delay - startPosition) * percentage) + startPosition;
    }

    public override void Init(Sprite _sprite, int _sortId = 2)
    {
        base.Init(_sprite, 2);
        startPosition = transform.position;
        // Requires target to be assigned.
        delay = target.position - startPosition;            
    }
}
