/*
 * Exposes a public method that plays the default clip of the assigned Animation component.
 */
using UnityEngine;

public class PlayAnimation : MonoBehaviour
{
    public Animation triggerAnimation;

    public void TriggerAnimation()
    {
        triggerAnimation.Play();
    }
}
