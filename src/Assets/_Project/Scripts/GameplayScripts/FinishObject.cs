/*
 * On destruction, reports the level finished and explodes the assigned fractured object at this
 * position with the configured finish force.
 */
using UnityEngine;

public class FinishObject : MonoBehaviour
{
    public FracturedObject fractureObject;

    private void OnDestroy()
    {
        ActionsController.Instance.SendOnFinishLevel();
        if (fractureObject != null)
        {
            fractureObject.Explode(transform.position, DesignData.Instance.Settings.finishExplodeForce);
        }
        Destroy(this.gameObject);
    }

}
