/*
 * Breakable glass: a collision or trigger contact with an object tagged Player explodes the
 * fractured version at this position with force 250 and destroys this object.
 */
using UnityEngine;

public class GlassObject : MonoBehaviour, IInteractableObject
{
    public FracturedObject fracturedObject;

    public void OnInteract()
    {
        if (fracturedObject != null)
        {
            fracturedObject.Explode(transform.position, 250);
        }
        Destroy(gameObject);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            OnInteract();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            OnInteract();
        }
    }



}
