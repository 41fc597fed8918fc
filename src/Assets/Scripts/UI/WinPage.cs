/*
 * Level-win page that totals the coins earned and lets the player bank them as they are, or
 * doubled through a rewarded ad. Show triggers either a native review request or an interstitial,
 * computes the total from the session score plus a first-win bonus, marks the level finished and
 * shows a single label. Collecting counts the earned number down to zero and the wallet up, adds
 * the coins to the saved balance and clears the session scores. When the count-down ends,
 * achievements are checked and the page goes home.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class WinPage : AbstractMenuPage
{
    // Design

    [Header("Design Parameters")]
    [SerializeField]
    private int incrementScoreAnimation = 1;

    [SerializeField]
    private int finshLevelToDisplayReviewPopup = 2;

    // Dev

    [SerializeField]
    private TextIncrementAnimation currentScoreAnimation;
    [SerializeField]
    private TextIncrementAnimation currentEarnedScoreAnimation;
    [Space]
    [Header("Dev Parameters")]
    [SerializeField]
    private Text currentEarned;
    [SerializeField]
    private Text totalEarnedUI;
    [SerializeField]
    private Text firstWinEarned;
    [SerializeField]
    private Text uiCoins;

    [SerializeField]
    private GameObject labeledContainer;

    [SerializeField]
    private Button doubleCollectButton;

    public List<GameOverLabel> labels;

    private int totalEarned;

    List<GameOverLabel> sortedLabels = new List<GameOverLabel>();
    List<GameObject> activeLabels = new List<GameObject>();

    public override void Show()
    {
        GameManager.Instance.projectSDK.HideBanner();
        base.Show();
        SetupInformation();
        InitLabels();
        SetUpLabels();

        GameManager.Instance.achManager.GetUnlockedAchievements(null);
    }

    void SetupInformation()
    {
        // The review is requested only when the finished level's index equals
        // finshLevelToDisplayReviewPopup (2 by default) and the user has not reviewed yet. Every
        // other win shows an interstitial instead.
        if (GameManager.Instance.userData.savedData.Reviewed == false &&
            GameManager.Instance.levelController.currentLevel.levelIndex == finshLevelToDisplayReviewPopup)
        {
            NativeReviewRequest.RequestReview();
            GameManager.Instance.userData.savedData.Reviewed = true;
        }
        else
        {
            GameManager.Instance.adsController.ShowInterstitial(null);
        }

        int collectBonus = 0;

        // Mode info is looked up by the level's mod name with World.None. The saved Finished flag
        // for this level, normal or extreme, decides the bonus.
        ModInformation modInfo = GameManager.Instance.userData.savedData.GetOrCreateModInfo(GameManager.Instance.levelController.currentLevel.modName, World.None);
        bool firstWin = modInfo.GetLevel(GameManager.Instance.levelController.currentLevel.levelIndex, GameManager.Instance.levelController.currentLevel.isExtreme).Finished;

        // Example: a first win with a score of 30 and a bonus of 50 gives totalEarned 80, while a
        // repeat win gives 30.
        if (!firstWin)
        {
            collectBonus = DesignData.Instance.Settings.levelFinishedBonusCurrency;
        }
        else
        {
            collectBonus = 0;
        }

        // Setting finished changes where WinAPrizePage's continue buttons send the player.
        GameManager.Instance.levelController.currentLevel.finished = true;
        totalEarned = GameManager.Instance.userData.currentSession.currentScore + collectBonus;
        currentEarned.text = GameManager.Instance.userData.currentSession.currentScore.ToString();
        firstWinEarned.text = collectBonus.ToString();
        totalEarnedUI.text = totalEarned.ToString();
        uiCoins.text = GameManager.Instance.userData.savedData.SoftCurrency.ToString();

        // booster
        doubleCollectButton.interactable = totalEarned > 0;
    }

    public void OnCollectButton()
    {
        // When nothing was earned, the animations are skipped and the page goes straight home.
        if (totalEarned <= 0)
        {
            GoHome();
            return;
        }

        // The earned counter counts down from totalEarned to 0 and calls CheckAchievements when
        // done, while the wallet counter rises by the same amount. The wallet's start value is
        // read before the saved balance is increased on the next line.
        currentEarnedScoreAnimation.Init(incrementScoreAnimation, totalEarned, 0, CheckAchievements);
        currentScoreAnimation.Init(incrementScoreAnimation, GameManager.Instance.userData.savedData.SoftCurrency, GameManager.Instance.userData.savedData.SoftCurrency + totalEarned, null);
        GameManager.Instance.userData.savedData.SoftCurrency += totalEarned;
        GameManager.Instance.userData.currentSession.currentScore = 0;
        GameManager.Instance.userData.currentSession.currentEndlessScore = 0;
        ActionsController.Instance.SendOnButtonEvent("WinPage-Collect");
    }

    public void OnDoubleCollectButton()
    {
        ActionsController.Instance.SendOnButtonEvent("WinPage-DoubleCollect");
        // The reward callback receives whether the ad finished, and only a finished ad pays out.
        GameManager.Instance.adsController.DisplayRewarded(OnDoubleCollectRewardComplete);
    }

    void OnDoubleCollectRewardComplete(bool _finished)
    {
        if (_finished)
        {
            // The whole multiplied amount is banked here in place of the plain total, using the
            // same animations and score resets as OnCollectButton.
            int newScore = totalEarned * GameSettings.DOUBLE_COINS_MULTIPLIER;
            totalEarnedUI.text = newScore.ToString();

            if (newScore == 0)
            {
                GoHome();
                return;
            }

            currentEarnedScoreAnimation.Init(incrementScoreAnimation, newScore, 0, CheckAchievements);
            currentScoreAnimation.Init(incrementScoreAnimation, GameManager.Instance.userData.savedData.SoftCurrency, GameManager.Instance.userData.savedData.SoftCurrency + newScore, null);
            GameManager.Instance.userData.savedData.SoftCurrency += newScore;
            GameManager.Instance.userData.currentSession.currentScore = 0;
            GameManager.Instance.userData.currentSession.currentEndlessScore = 0;
        }
    }

    /// <summary>
    /// Runs at the end of the earned-count animation and passes GoHome to run once achievements are
    /// handled.
    /// </summary>
    void CheckAchievements()
    {
        GameManager.Instance.achManager.GetUnlockedAchievements(GoHome);
    }

    void GoHome()
    {
        ActionsController.Instance.SendPlayButtonSound();
            UIManager.Instance.ChangePage(UIManager.Pages.Main);
        ActionsController.Instance.SendOnButtonEvent("WinPage-Home");
    }

    public void OnRateUsButton()
    {
        ActionsController.Instance.SendOnButtonEvent("WinPage-RateUs");
        ActionsController.Instance.SendPlayButtonSound();
        Application.OpenURL(DesignData.Instance.Settings.androidGameStorePage);
    }

    public void OnShareButton()
    {
        ActionsController.Instance.SendOnButtonEvent("WinPage-Share");
        ActionsController.Instance.SendPlayButtonSound();
        UIManager.Instance.OpenInvitePopup();
    }

    void InitLabels()
    {
        // OrderBy sorts ascending and is stable, so lower PriorityLevel values come first and
        // equal ones keep their list order.
        sortedLabels = labels.OrderBy(o => o.PriorityLevel).ToList();

        foreach (GameOverLabel label in sortedLabels)
        {
            label.Init();

        }
    }

    void ClearLabels()
    {
        if (activeLabels.Count > 0)
        {
            foreach (GameObject label in activeLabels)
            {
                label.SetActive(false);
            }
            activeLabels.Clear();
        }
    }

    void SetUpLabels()
    {
        // Labels shown on an earlier Show are hidden first. Then only the first available label in
        // priority order is shown, because the break stops the loop after one.
        ClearLabels();

        Debug.Log("Sorted labels count: " + sortedLabels.Count);
        for (int i = 0; i < sortedLabels.Count; i++)
        {
            Debug.Log(sortedLabels[i].name);
            if (sortedLabels[i].IsAvailable())
            {
                sortedLabels[i].gameObject.SetActive(true);
                sortedLabels[i].Activate();
                sortedLabels[i].Animate(true);
                activeLabels.Add(sortedLabels[i].gameObject);
                break;
            }
        }
    }

    /// <summary>
    /// Only a pause (status true) re-initialises the labels, not a resume.
    /// </summary>
    void OnApplicationPause(bool _status)
    {
        if (_status)
        {
            // update always labels while away
            foreach (GameOverLabel label in sortedLabels)
            {
                label.Init();
            }
        }
    }
}
