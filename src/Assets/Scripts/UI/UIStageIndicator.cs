/*
 * One stage marker that shows either its completed object or its incomplete object, depending on
 * SetStage.
 */
using UnityEngine;

public class UIStageIndicator : MonoBehaviour
{
    [SerializeField]
    private GameObject completedStage;
    [SerializeField]
    private GameObject incompletedStage;

    public void SetStage(bool _complete)
    {
        completedStage.SetActive(_complete);
        incompletedStage.SetActive(!_complete);
    }
}
