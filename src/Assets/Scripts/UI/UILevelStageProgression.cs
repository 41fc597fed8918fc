/*
 * Shows the current endless level number and a row of stage indicators, one per stage.
 * InitStageProgression destroys any previous indicators, spawns new ones from the prefab and fills
 * them in. UpdateStageProgression then marks every stage up to and including the controller's
 * current index as complete.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILevelStageProgression : MonoBehaviour
{
    [SerializeField]
    private Text stageText;
    [SerializeField]
    private Transform stagesContainer;
    [SerializeField]
    private UIStageIndicator stageIndicatorPrefab;

    private int currentStageIndex;
    private List<UIStageIndicator> stageList = new List<UIStageIndicator>();

    public void InitStageProgression()
    {
        ClearStageProgress();
        stageText.text = "Level " + GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex.ToString();

        for (int i = 0; i < GameManager.Instance.levelController.stagesCount; i++)
        {
            UIStageIndicator newIndicator = Instantiate(stageIndicatorPrefab, stagesContainer, false);
            newIndicator.SetStage(false);
            stageList.Add(newIndicator);
        }

        UpdateStageProgression();
    }

    public void UpdateStageProgression()
    {
        // The loop runs over the controller's stage count, so InitStageProgression must have built
        // the list for the current level first.
        for (int i = 0; i < GameManager.Instance.levelController.stagesCount; i++)
        {
            // Example: with 5 stages and a current index of 2, stages 0 to 2 show complete and
            // stages 3 and 4 show incomplete.
            if (i <= GameManager.Instance.levelController.currentStageIndex)
            {
                stageList[i].SetStage(true);
            }
            else
            {
                stageList[i].SetStage(false);
            }
        }
    }

    void ClearStageProgress()
    {
        for (int i = 0; i < stageList.Count; i++)
        {
            Destroy(stageList[i].gameObject);
        }
        stageList.Clear();
    }
}
