/*
 * When the ball enters, destroys every object in ObjectsToHide and then this trigger itself.
 */
using UnityEngine;

public class HideObjectTrigger : MonoBehaviour
{
    public GameObject[] ObjectsToHide;

    public void OnBallEnter()
    {
        for (int i = 0; i < ObjectsToHide.Length; i++)
        {
            Destroy(ObjectsToHide[i]);
        }
        Destroy(this.gameObject);
    }
}
