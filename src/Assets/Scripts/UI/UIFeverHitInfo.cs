/*
 * One fever hit marker that shows either its enabled image or its disabled image, never both, as
 * chosen by SetStatus.
 */
using UnityEngine;

public class UIFeverHitInfo : MonoBehaviour
{
    [SerializeField]
    private GameObject enabledImage;
    [SerializeField]
    private GameObject disabledImage;

    public void SetStatus(bool enabled)
    {
        enabledImage.SetActive(enabled);
        disabledImage.SetActive(!enabled);
    }
}
