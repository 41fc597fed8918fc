/*
 * Interacting reports player death with argument 0. DestroyObject only explodes the fractured
 * object with force 250 and leaves this object in place.
 */
using UnityEngine;

public class ObstacleObject : MonoBehaviour,IInteractableObject
{

    public FracturedObject fracturedObject;

    public void OnInteract()
    {
        ActionsController.Instance.SendPlayerDeath(0);
    }

    public void DestroyObject()
    {
        if (fracturedObject != null)
        {
            fracturedObject.Explode(transform.position, 250);
        }
    }
}
