/*
 * Level-complete page for endless and mode levels. Show sets the completion text, may open the
 * review popup, and delays the page itself by the level-win delay. ShowAfterDelay then shows the
 * page, starts the camera blur and advances progress: the endless level index for endless levels,
 * or the mod's normal or extreme unlocked level for mode levels. The continue button shows an
 * interstitial unless the review popup appeared this time, then leaves through OnAdHidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinEndlessPage : AbstractMenuPage
{
    // Dev

    [SerializeField]
    private Text levelCompleteText;
    [SerializeField]
    private GameObject inviteFriendsContainer;
    [SerializeField]
    private GameObject stopRayClick;

    private bool nativeRateDisplayed;

    [SerializeField]
    private int inviteFriendsFrequency = 99999999;

    public override void Show()
    {
        stopRayClick.SetActive(false);
        nativeRateDisplayed = false;

        if (GameManager.Instance.levelController.currentLevel.isMode)
        {
            World modWorld = GameManager.Instance.levelController.currentLevel.world;
            PlayerType skin = GameManager.Instance.levelController.currentLevel.playerType;
            int modLevel = GameManager.Instance.userData.savedData.GetModUnlockedLevel(skin, modWorld);
            // For mode levels, the number shown is the saved unlocked level for this player type
            // and world.
            levelCompleteText.text = "LEVEL <color=#EDF316FF><b>"+modLevel+"</b></color> COMPLETE";
        }
        else
        {
            // The endless index is shown before ShowAfterDelay increments it, so this is the value
            // before the increment.
            levelCompleteText.text = "LEVEL <color=#EDF316FF><b>" + GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex + "</b></color> COMPLETE";

            // Reviewed is set as the popup opens, so both this branch and the native request in
            // ShowAfterDelay are skipped on later wins. nativeRateDisplayed records it for
            // OnContinueButton.
            if (GameManager.Instance.userData.savedData.Reviewed == false &&
               GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex >=
                DesignData.Instance.Settings.nativeReviewPopupLevelToDisplay)
            {
                UIManager.Instance.reviewPopup.OpenPopup();
                GameManager.Instance.userData.savedData.Reviewed = true;
                nativeRateDisplayed = true;
            }
        }

        GameManager.Instance.achManager.GetUnlockedAchievements(null);

        // The base Show is delayed, so the page appears only after levelWinDelay seconds.
        Invoke("ShowAfterDelay", DesignData.Instance.Settings.levelWinDelay);
        CheckShowShareButton();
    }

    /// <summary>
    /// Hiding the page also stops the blur that ShowAfterDelay started.
    /// </summary>
    public override void Hide(OnHideAnimationEnd _hide)
    {
        base.Hide(_hide);
        GameManager.Instance.playerManager.cameraFollow.StopBlur();
    }

    public void OnContinueButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        stopRayClick.SetActive(true);

        // OnAdHidden is passed as the interstitial's callback. When the review popup has just been
        // shown, the ad is skipped and OnAdHidden is called directly.
        if (!nativeRateDisplayed)
        {
            GameManager.Instance.adsController.ShowInterstitial(OnAdHidden);
        }
        else
        {
            OnAdHidden();
        }
    }

    public void OnAdHidden()
    {
        if (GameManager.Instance.levelController.currentLevel.isMode)
        {
            GameManager.Instance.levelController.currentLevel.OnContinue();
        }
        else
        {
            UIManager.Instance.ChangePage(UIManager.Pages.Main);
            ActionsController.Instance.SendOnButtonEvent("WinEndlessPage-Home");
        }
    }


    void CheckShowShareButton()
    {
        inviteFriendsContainer.SetActive(true);
    }

    public void OnInviteFriendsButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        ActionsController.Instance.SendOnButtonEvent("MainPage-ShareButton");
        UIManager.Instance.OpenInvitePopup();
    }

    void ShowAfterDelay()
    {
        base.Show();
        GameManager.Instance.playerManager.cameraFollow.StartBlur();

        if (!GameManager.Instance.levelController.currentLevel.isMode)
        {
            // Endless progress advances here, after the delay, rather than in Show.
            GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex++;

            // When both scoring settings are on, the session score is saved as the current score
            // when the level finishes.
            if (DesignData.Instance.Settings.useVoodooScoring && DesignData.Instance.Settings.saveVoodooScoringOnFinishLevel)
            {
                GameManager.Instance.userData.savedData.CurrentScore = GameManager.Instance.userData.currentSession.currentScore;
            }

            // This check uses the finished level's levelIndex, while the popup check in Show uses
            // the saved endless index. If that popup already set Reviewed, no native request is
            // made.
            if (!GameManager.Instance.userData.savedData.Reviewed &&
               GameManager.Instance.levelController.currentLevel.levelIndex >=
                DesignData.Instance.Settings.nativeReviewPopupLevelToDisplay)
            {
                NativeReviewRequest.RequestReview();
                GameManager.Instance.userData.savedData.Reviewed = true;
            }
        }
        else
        {
            // Mode progress is stored per player type and world, and extreme levels advance a
            // separate counter.
            ModInformation modInfo = GameManager.Instance.userData.savedData.GetOrCreateModInfo(GameManager.Instance.levelController.currentLevel.playerType, GameManager.Instance.levelController.currentLevel.world);

            if (GameManager.Instance.levelController.currentLevel.isExtreme)
            {
                modInfo.CurrentExtremeUnlockedLevel++;
            }
            else
            {
                modInfo.CurrentUnlockedLevel++;
            }
        }
    }
}
