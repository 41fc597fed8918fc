/*
 * Routes 2D physics contacts by tag: trigger entries call interactables or finish the level, while
 * collisions with obstacles kill a living player and report the death layer, and collisions with
 * interactables call them.
 */
using UnityEngine;

public class CollisionTrigger : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "interactable")
        {
            _other.GetComponent<IInteractableObject>().OnInteract();
        }
        else if (_other.tag == "Finish")
        {
            ActionsController.Instance.SendOnFinishLevel();
        }
    }

    void OnCollisionEnter2D(Collision2D _other)
    {
        if (_other.collider.tag == "obstacle")
        {
            if (PlayerController.playerState == PlayerState.ALIVE)
            {
                // Stays -1 when GameManager is missing or the obstacle has no LayerPrefab parent.
                int layerIndex = -1;
                if (GameManager.Instance != null){
                    GameManager.Instance.deathLayer = _other.collider.gameObject.GetComponentInParent <LayerPrefab>();
                    if (GameManager.Instance.deathLayer != null){
                        layerIndex = GameManager.Instance.deathLayer.layerIndex;
                    }
                }
                ActionsController.Instance.SendPlayerDeath(layerIndex);
            }
        }
        else if (_other.gameObject.tag == "interactable")
        {
            _other.gameObject.GetComponent<IInteractableObject>().OnInteract();
        }
    }
}
