/*
 * Shows progress toward three endless-mode stars and starts an endless run. Open refreshes the
 * display from the saved endless score. SetScore writes "score/next target" and fills one image
 * per star with the share of that star's score band already reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayMainEndlessPopup : MenuPopup
{
    [SerializeField]
    private Image firstStarUI;
    [SerializeField]
    private Image secondStarUI;
    [SerializeField]
    private Image thirdStarUI;

    [SerializeField]
    private Text currentScoreText;

    /// <summary>
    /// Any star that has been started shows at least this much fill, so small progress stays
    /// visible.
    /// </summary>
    [SerializeField]
    private float progressionStarOffset = 0.17f;

    public override void Open()
    {
        base.Open();
        SetScore(GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentEndlessScore);
    }

    public void SetScore(int _score)
    {
        //Score
        int currentStars = GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentStars;

        // Stars 0, 1 and 2 map to the first, second and third thresholds. Any other count gives
        // -1, and the label then shows the score alone.
        int nextStar = (currentStars == 0) ? DesignData.Instance.Settings.endlessFirstStar : (currentStars == 1) ? DesignData.Instance.Settings.endlessSecondStar : (currentStars == 2) ? DesignData.Instance.Settings.endlessThirdStar : -1;
        currentScoreText.text = _score + ((nextStar > 0)? ("/" + nextStar) : string.Empty);

        //First star
        float newFill = ((float)_score / DesignData.Instance.Settings.endlessFirstStar);
        if(newFill > 0)
        {
            // This maps (0,1] onto (offset,1]. With the first star at 100, a score of 50 and an
            // offset of 0.17, the ratio 0.5 becomes 0.5*0.83+0.17 = 0.585. A score of 0 stays at
            // 0.
            newFill = newFill * (1f - progressionStarOffset) + progressionStarOffset;
        }
        firstStarUI.fillAmount = newFill;

        //Second star
        newFill = ((float)(_score - DesignData.Instance.Settings.endlessFirstStar) / (DesignData.Instance.Settings.endlessSecondStar - DesignData.Instance.Settings.endlessFirstStar));
        // This is the band from the first threshold to the second. Below the first threshold the
        // ratio is negative and Image.fillAmount clamps it to empty; past the band it clamps to
        // full.
        if (newFill > 0)
        {
            newFill = newFill * (1f - progressionStarOffset) + progressionStarOffset;
        }
        secondStarUI.fillAmount = newFill;

        //Third star
        newFill = ((float)(_score - DesignData.Instance.Settings.endlessSecondStar) / (DesignData.Instance.Settings.endlessThirdStar - DesignData.Instance.Settings.endlessSecondStar));
        if (newFill > 0)
        {
            newFill = newFill * (1f - progressionStarOffset) + progressionStarOffset;
        }
        thirdStarUI.fillAmount = newFill;
    }

    public void OnPlayEndlesss()
    {
        ActionsController.Instance.SendPlayButtonSound();
        GameManager.Instance.levelController.LoadPureEndless();
        GameManager.Instance.userData.savedData.HasPlayedEndless = true;
        Close();
    }

    public void OnStarsButton()
    {
        int currentEndlessScore = GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentEndlessScore;

        // Picks the lowest threshold still above the saved score. int.MaxValue means all three are
        // reached, and then no popup opens.
        int nextStar = (currentEndlessScore < DesignData.Instance.Settings.endlessFirstStar) ? DesignData.Instance.Settings.endlessFirstStar : ((currentEndlessScore < DesignData.Instance.Settings.endlessSecondStar) ? DesignData.Instance.Settings.endlessSecondStar : ((currentEndlessScore < DesignData.Instance.Settings.endlessThirdStar)? DesignData.Instance.Settings.endlessThirdStar : int.MaxValue));

        if (nextStar != int.MaxValue)
        {
            UIManager.Instance.OpenInformationPopup("Unlock Star", "Score " + nextStar + " to unlock next star", "Ok", null);
        }
    }
}
