/*
 * Turns 2D trigger contacts with tagged boundary colliders into camera bounding events: entering a
 * collider tagged for a side sends true for that side, and leaving it sends false. Colliders with
 * any other tag are ignored.
 */
using UnityEngine;

public class CameraStopper : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        switch (collision.tag)
        {
            case "StopCameraTop":
                ActionsController.Instance.SendOnSetTopBounding(true);
                break;
            case "StopCameraBottom":
                ActionsController.Instance.SendOnSetBottomBounding(true);
                break;
            case "StopCameraLeft":
                ActionsController.Instance.SendOnSetLeftBounding(true);
                break;
            case "StopCameraRight":
                ActionsController.Instance.SendOnSetRightBounding(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Mirrors OnTriggerEnter2D, so each side's flag clears when its collider is left; Unity only
    /// calls these trigger methods when one of the two colliders is a trigger and one object has a
    /// Rigidbody2D.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        switch (collision.tag)
        {
            case "StopCameraTop":
                ActionsController.Instance.SendOnSetTopBounding(false);
                break;
            case "StopCameraBottom":
                ActionsController.Instance.SendOnSetBottomBounding(false);
                break;
            case "StopCameraLeft":
                ActionsController.Instance.SendOnSetLeftBounding(false);
                break;
            case "StopCameraRight":
                ActionsController.Instance.SendOnSetRightBounding(false);
                break;
            default:
                break;
        }
    }
}
