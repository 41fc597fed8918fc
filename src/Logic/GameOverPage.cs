/*
 * Drives the end-of-run screen. Show sets which score, progress and button panels are visible for
 * the current level kind (plain, mode, endless or stage) and fills them from session and saved
 * data. It then sets up the best score, the checkpoint continue offer and the achievement labels,
 * in that order. Collecting adds the run score, optionally multiplied after a rewarded ad, to the
 * saved soft currency and animates the prize bar. That flow ends in either a prize spin popup or
 * an interstitial followed by the title page. Accepting the continue offer enters a tap-to-resume
 * state that Update watches, and Hide undoes the subscription, blur and labels that Show set up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class GameOverPage : AbstractMenuPage
{
    /// <summary>
    /// When true, the page shows separate collect and double-collect buttons plus the earned
    /// amount. When false, only the single-button container is shown.
    /// </summary>
    [SerializeField]
    private bool collectButtons = false;

    [Space(40)]
    [Header("Dev Parameters")]
    [SerializeField]
    private UILevelStageProgression levelStageProgression;
    [SerializeField]
    private string onCompletePrizeAnimationName = "OnCompletePrizeProgress";
    [SerializeField]
    private string completedPrizeAnimationName = "CompletedPrizeProgress";
    [Header("Design Parameters")]
    [SerializeField]
    private int prizeAnimationDuration = 1;
    [SerializeField]
    private int incrementScoreAnimation = 1;

    /// <summary>
    /// Set by SetUpLabels to the number of labels tracked since the last Hide.
    /// </summary>
    [HideInInspector]
    public int currentLabelNumber = 0;
    public List<GameOverLabel> labels;
    public List<GameOverLabel> levelLabels;
    /// <summary>
    /// Label objects turned on by SetUpLabels. Hide deactivates and clears them, so entries last
    /// for one showing of the page.
    /// </summary>
    public List<GameObject> activeLabels = new List<GameObject>();

    private List<GameOverLabel> sortedLabels = new List<GameOverLabel>();
    private List<GameOverLabel> sortedLevelLabels = new List<GameOverLabel>();

    /// <summary>
    /// True between a rewarded continue and the player's resume tap. Update only listens for taps
    /// while it is set.
    /// </summary>
    private bool inContinue = false;

    [SerializeField]
    private RectTransform progressBar;
    [SerializeField]
    private Text voodooNormalCurrentScore;
    [SerializeField]
    private Text voodooStageCurrentScore;
    [SerializeField]
    private Text uiCoins;
    [SerializeField]
    private Text currentScore;
    [SerializeField]
    private Text currentEarned;
    [SerializeField]
    private Text currentSpinNumber;
    [SerializeField]
    private Text currentLevelText;
    [SerializeField]
    private Text nextLevelText;
    [SerializeField]
    private Text progressValueText;
    [SerializeField]
    private Text newRecordText;
    [SerializeField]
    private Image progressBarImage;
    [SerializeField]
    private Image prizeProgressBar;
    [SerializeField]
    private GameObject progressTextGO;
    [SerializeField]
    private GameObject secondModesLevel;
    [SerializeField]
    private Animation labeledScoreAnimation;
    [SerializeField]
    private Animation prizeCompleteAnimation;
    [SerializeField]
    private GameObject prizeProgressContainer;
    [SerializeField]
    private GameObject prizeFinshedContainer;
    [SerializeField]
    private GameObject collectbuttonsContainer;
    [SerializeField]
    private GameObject singleButtonContainer;
    [SerializeField]
    private GameObject gameOverContainer;
    [SerializeField]
    private GameObject continueFromCheckpointContainer;
    [SerializeField]
    private GameObject newRecordContainer;
    [SerializeField]
    private GameObject stopRayClick;
    [SerializeField]
    private Button doubleCollectButton;
    [SerializeField]
    private GameObject ldbButton;
    [SerializeField]
    private TextIncrementAnimation currentScoreAnimation;
    [SerializeField]
    private TextIncrementAnimation currentEarnedScoreAnimation;
    [SerializeField]
    private ScoreAnimation scoreAnim;
    [SerializeField]
    private SpriteFillAnimation prizeProgressionFillAnimation;
    [SerializeField]
    private ContinueCheckPopup continueContainer;

    [SerializeField]
    private ParticleSystem[] cannonParticles;

    /// <summary>
    /// Points at either the stage or the normal score text, chosen in Show. It must be assigned
    /// there before the score setup writes to it.
    /// </summary>
    private Text voodooCurrentScore;

    [Space(20)]
    [Header("Dev Params Modes")]
    [SerializeField]
    private GameObject modesButton;
    [SerializeField]
    private GameObject progressContainer;
    [SerializeField]
    private GameObject endlessModGameOver;
    [SerializeField]
    private GameObject modGameOverBestScore;
    [SerializeField]
    private GameObject modGameOverNormal;
    [SerializeField]
    private Text modBestScore;
    [SerializeField]
    private Text modCurrentScore;
    [SerializeField]
    private Text modCurrentBestScore;
    [SerializeField]
    private GameObject normalGameOverRestartBtn;
    [SerializeField]
    private GameObject modesGameOverButtonsContainer;
    [SerializeField]
    private GameObject leftNormalScore;
    [SerializeField]
    private GameObject rightNormalScore;

    private void Start()
    {
    }

    public override void Show()
    {
        base.Show();

        this.stopRayClick.SetActive(false);

        // The leaderboard button needs Game Center enabled and a level that is either not a mode
        // or is endless.
        this.ldbButton.SetActive(DesignData.Instance.Settings.useGameCenter && (!GameManager.Instance.levelController.currentLevel.isMode || GameManager.Instance.levelController.currentLevel.isendless));
        // The level progress bar is only for finite, non-stage levels; stage games show the stage
        // progression instead.
        this.progressBar.gameObject.SetActive(!GameManager.Instance.levelController.currentLevel.isendless && !DesignData.Instance.Settings.IsStageGame);
        this.levelStageProgression.gameObject.SetActive(DesignData.Instance.Settings.IsStageGame);
        this.levelStageProgression.InitStageProgression();
        this.voodooNormalCurrentScore.gameObject.SetActive(!DesignData.Instance.Settings.IsStageGame);
        this.voodooStageCurrentScore.gameObject.SetActive(DesignData.Instance.Settings.IsStageGame);
        // The selection has to come before the lines below that colour and fill
        // voodooCurrentScore.
        this.voodooCurrentScore = DesignData.Instance.Settings.IsStageGame ? this.voodooStageCurrentScore : this.voodooNormalCurrentScore;

        this.newRecordContainer.gameObject.SetActive(false);

        // For time-based levels, the percentage text and its optional container are hidden.
        // progressTextGO is null-checked because it may be left unassigned.
        if (DesignData.Instance.Settings.timeBasedLevels)
        {
            this.progressValueText.gameObject.SetActive(false);
            if (this.progressTextGO != null)
            {
                this.progressTextGO.SetActive(false);
            }
        }

        foreach (ParticleSystem ps in this.cannonParticles)
        {
            ps.Play();
        }

        this.gameOverContainer.SetActive(true);
        this.continueFromCheckpointContainer.SetActive(false);

        this.uiCoins.gameObject.SetActive(DesignData.Instance.Settings.displayCoins);
        this.uiCoins.color = DesignData.Instance.Settings.environmentSkin.uiScoreColor;
        this.uiCoins.gameObject.GetComponent<Shadow>().effectColor = DesignData.Instance.Settings.environmentSkin.uiScoreShadowColor;

        // A level that is endless but not a mode shows the endless score; every other level shows
        // the regular session score.
        bool isTryModeLevel = GameManager.Instance.levelController.currentLevel.isendless && !GameManager.Instance.levelController.currentLevel.isMode;
        this.voodooCurrentScore.gameObject.SetActive(DesignData.Instance.Settings.useVoodooScoring);
        this.voodooCurrentScore.color = DesignData.Instance.Settings.environmentSkin.uiScoreColor;
        this.voodooCurrentScore.text = isTryModeLevel ?  GameManager.Instance.userData.currentSession.currentEndlessScore.ToString() : GameManager.Instance.userData.currentSession.currentScore.ToString();
        this.voodooCurrentScore.gameObject.GetComponent<Shadow>().effectColor = DesignData.Instance.Settings.environmentSkin.uiScoreShadowColor;

        this.newRecordText.color = DesignData.Instance.Settings.environmentSkin.uiScoreColor;
        this.newRecordText.gameObject.GetComponent<Shadow>().effectColor = DesignData.Instance.Settings.environmentSkin.uiScoreShadowColor;
        this.currentScore.gameObject.SetActive(DesignData.Instance.Settings.displayCoins);

        // Refreshes unlocked achievements with no follow-up callback. The collect flow calls it
        // again later with CheckPrizeSpin.
        GameManager.Instance.achManager.GetUnlockedAchievements(null);

        GameManager.Instance.adsController.ShowBanner();

        // Subscribed on every Show and removed in Hide. Without the matching Hide, a second Show
        // would add OnBestScore twice.
        ActionsController.Instance.onBestScore += this.OnBestScore;

        GameManager.Instance.playerManager.cameraFollow.StartBlur();

        // Order matters here. SetupBestScore reads the activeSelf of voodooNormalCurrentScore that
        // Show set above, and SetUpLabels appends to activeLabels, which Hide empties.
        this.SetupInformation();
        this.SetupBestScore();
        this.CheckContinue();
        this.SetUpLabels();
    }

    /// <summary>
    /// Inits the labels before the first run: the ones counting deaths count from the first.
    /// </summary>
    public void InitLabels()
    {
        foreach (GameOverLabel label in this.labels.Concat(this.levelLabels))
        {
            label.Init();
        }
    }

    private void SetUpLabels()
    {
        // Lower PriorityLevel values come first. OrderBy is stable, so labels with equal priority
        // keep their list order.
        this.sortedLabels = this.labels.OrderBy(o => o.PriorityLevel).ToList();
        this.sortedLevelLabels = this.levelLabels.OrderBy(o => o.PriorityLevel).ToList();

        // Endless levels show only the general labels; other levels show their level-specific
        // labels ahead of the general ones.
        foreach (GameOverLabel label in GameManager.Instance.levelController.currentLevel.isendless ? this.sortedLabels : this.sortedLevelLabels.Concat(this.sortedLabels))
        {
            // Only available labels are switched on, animated and tracked for Hide.
            if (label.IsAvailable())
            {
                label.gameObject.SetActive(true);
                label.Activate();
                label.Animate(true);
                this.activeLabels.Add(label.gameObject);
            }
        }
        // Counts every label tracked since the last Hide, because activeLabels is only cleared
        // there.
        this.currentLabelNumber = this.activeLabels.Count;
    }

    public override void Hide(OnHideAnimationEnd _hide)
    {
        base.Hide(_hide);

        // Mirrors Show by removing the best-score handler and the camera blur.
        ActionsController.Instance.onBestScore -= this.OnBestScore;
        GameManager.Instance.playerManager.cameraFollow.StopBlur();

        // Labels are deactivated and forgotten so the next Show starts from an empty list.
        if (this.activeLabels.Count > 0)
        {
            foreach (GameObject go in this.activeLabels)
            {
                go.SetActive(false);
            }
            this.activeLabels.Clear();
        }
    }

    private void OnBestScore()
    {
        // The new-record banner is only for plain levels with voodoo scoring. Mode and endless
        // levels report best scores through the panels set in SetupBestScore.
        if (DesignData.Instance.Settings.useVoodooScoring && !GameManager.Instance.levelController.currentLevel.isMode &&
            !GameManager.Instance.levelController.currentLevel.isendless)
        {
            this.newRecordContainer.gameObject.SetActive(true);
            // Inside this branch isMode and isendless are both false, so isModes and isEndless are
            // false and score resolves to the main mode's CurrentBestScore.
            bool isModes = GameManager.Instance.levelController.currentLevel.isMode && GameManager.Instance.levelController.currentLevel.isendless;
            World world = GameManager.Instance.levelController.currentLevel.world;
            PlayerType player = GameManager.Instance.levelController.currentLevel.playerType;
            bool isEndless = !isModes && GameManager.Instance.levelController.currentLevel.isendless;
            int score = !isModes ? 
                isEndless ? GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentEndlessScore : GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentBestScore : 
                GameManager.Instance.userData.savedData.GetOrCreateModInfo(player, world).CurrentBestScore;
            this.newRecordText.text = "NEW RECORD " + score.ToString();
        }
    }

    private void SetupInformation()
    {
        // Fraction of the level target reached. It is clamped to 0..1 so overshoot or negative
        // values cannot push the bar or the percentage out of range.
        float normalized = GameManager.Instance.userData.currentSession.currentProgression / GameManager.Instance.levelController.currentLevel.finishTarget;

        normalized = Mathf.Max(0, Mathf.Min(1, normalized));


        // For example, 0.756 becomes 75.6, rounds to 76 and reads "76% COMPLETED!".
        this.progressValueText.text = Mathf.Round(normalized * 100) + "% COMPLETED!";

        this.progressBarImage.fillAmount = normalized;

        // Mode levels are numbered from the mod's unlocked level for the player type and world,
        // and show "F" as the next level on the last one. Other levels use the endless level
        // index.
        if (GameManager.Instance.levelController.currentLevel.isMode)
        {
            World world = GameManager.Instance.levelController.currentLevel.world;
            PlayerType player = GameManager.Instance.levelController.currentLevel.playerType;
            this.currentLevelText.text = GameManager.Instance.userData.savedData.GetModUnlockedLevel(player, world).ToString();
            this.nextLevelText.text = GameManager.Instance.levelController.currentLevel.isLastLevel ? 
                "F" : (GameManager.Instance.userData.savedData.GetModUnlockedLevel(player, world) + 1).ToString();
        }
        else
        {
            this.currentLevelText.text = GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex.ToString();
            this.nextLevelText.text = (GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex + 1).ToString();
        }

        this.labeledScoreAnimation.gameObject.SetActive(false);
        this.uiCoins.text = GameManager.Instance.userData.savedData.SoftCurrency.ToString();

        // The float cast prevents integer division. For example, 150 coins toward a 200-coin skin
        // fills 0.75, and any balance at or above the price caps at 1.
        this.prizeProgressBar.fillAmount = Mathf.Min(1, (float)GameManager.Instance.userData.savedData.SoftCurrency / DesignData.Instance.Settings.currencyToBuyPlayerSkin);
        this.currentScore.text = GameManager.Instance.userData.savedData.SoftCurrency.ToString();
        this.currentSpinNumber.text = GameManager.Instance.userData.savedData.CharacterBatch.ToString();

        this.collectbuttonsContainer.SetActive(this.collectButtons);
        this.singleButtonContainer.SetActive(!this.collectButtons);
        if (this.collectButtons)
        {
            // Doubling a zero score would add nothing, so the double button is disabled in that
            // case.
            this.doubleCollectButton.interactable = GameManager.Instance.userData.currentSession.currentScore > 0;
            this.currentEarned.text = GameManager.Instance.userData.currentSession.currentScore.ToString();
        }

        // The progress container is reset to visible and the finished one hidden; only the
        // animation below marks a full bar.
        this.prizeProgressContainer.SetActive(true);
        this.prizeFinshedContainer.SetActive(false);

        // Already having enough for a skin plays the completed animation at once, before any
        // collect.
        if (GameManager.Instance.userData.savedData.SoftCurrency >= DesignData.Instance.Settings.currencyToBuyPlayerSkin)
        {
            this.prizeCompleteAnimation.Play(this.completedPrizeAnimationName);
        }
    }

    private void SetupBestScore()
    {
        bool isMode = GameManager.Instance.levelController.currentLevel.isMode;
        
        // Every level kind uses the session's endless score. It is compared with the main mode's
        // endless record for non-modes, or with the mod's best score for the current player type
        // and world.
        int currentScore = GameManager.Instance.userData.currentSession.currentEndlessScore;
        int bestScore = 0;

        if (!isMode)
        {
            bestScore = GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentEndlessScore;
        }
        else
        {
            bestScore = GameManager.Instance.userData.savedData.GetOrCreateModInfo(GameManager.Instance.levelController.currentLevel.playerType,
                GameManager.Instance.levelController.currentLevel.world).CurrentBestScore;
        }

        bool isEndless = GameManager.Instance.levelController.currentLevel.isendless;

        // The comparison is strictly greater, so tying the record shows the normal panel with both
        // scores.
        bool isNewBestScore = currentScore > bestScore;

        // Endless levels swap the progress area for the endless panel. The plain restart button is
        // only for plain levels, and modes and endless levels share the other button set. The
        // modes button needs a level that is both a mode and endless.
        this.progressContainer.SetActive(!isEndless);
        this.endlessModGameOver.SetActive(isEndless);
        this.normalGameOverRestartBtn.SetActive(!isMode && !isEndless);
        this.modesGameOverButtonsContainer.SetActive(isMode || isEndless);

        this.modesButton.SetActive(isMode && isEndless);

        this.secondModesLevel.SetActive(isMode && !isEndless);
        // Only narrows visibility: the normal score text stays on just if Show already enabled it
        // and the level is plain.
        this.voodooNormalCurrentScore.gameObject.SetActive(this.voodooNormalCurrentScore.gameObject.activeSelf && !isMode && !isEndless);

        this.modGameOverBestScore.SetActive(isEndless && isNewBestScore);
        this.modGameOverNormal.SetActive(isEndless && !isNewBestScore);

        // Equivalent to isMode || isEndless. For example, a current 40 against a best of 35 fills
        // only modBestScore, while 30 against 35 fills the current and best texts.
        if (isMode || (!isMode && isEndless))
        {
            if (isNewBestScore)
            {
                this.modBestScore.text = currentScore.ToString();
            }
            else
            {
                this.modCurrentScore.text = currentScore.ToString();
                this.modCurrentBestScore.text = bestScore.ToString();
            }
        }
    }

    /// <summary>
    /// _collected must already be included in SoftCurrency. The start is the balance before
    /// collecting and the end is the balance after, both as fractions of the skin price.
    /// </summary>
    private void SetupPrizeProgression(int _collected)
    {
        float startScore = (GameManager.Instance.userData.savedData.SoftCurrency - _collected) / (float)DesignData.Instance.Settings.currencyToBuyPlayerSkin;
        float endScore = GameManager.Instance.userData.savedData.SoftCurrency / (float)DesignData.Instance.Settings.currencyToBuyPlayerSkin;

        // Skips the fill when the bar was already full or nothing was collected (start equals end)
        // and goes straight to the finish step. For example, with a price of 200 and a balance of
        // 250 after collecting 100, start is 0.75 and end is 1.25, so the fill animates.
        if (startScore >= 1 || startScore == endScore)
        {
            this.OnPrizeProgressFinished();
            return;
        }

        // OnPrizeProgressReached and OnPrizeProgressFinished are handed to the fill animation as
        // its callbacks.
        this.prizeProgressionFillAnimation.Init(this.prizeAnimationDuration, startScore, endScore, this.OnPrizeProgressReached, this.OnPrizeProgressFinished);
    }

    private void OnPrizeProgressFinished()
    {
       // Refreshes achievements first; CheckPrizeSpin then chooses between the prize popup and the
       // title page.
       GameManager.Instance.achManager.GetUnlockedAchievements(this.CheckPrizeSpin);
    }

    private void CheckPrizeSpin()
    {
        // Enough currency for a skin offers the spin. Choosing skip, or not having enough, both go
        // through GoToMainPage.
        if (GameManager.Instance.userData.savedData.SoftCurrency >= DesignData.Instance.Settings.currencyToBuyPlayerSkin)
        {
            UIManager.Instance.OpenConfirmationPopup("Prize", "Sprin to win a prize", "Spin",
                "Skip", this.GoToWinAPrizePage, this.GoToMainPage);
        }
        else
        {
            this.GoToMainPage();
        }
    }

    private void CheckAchievements()
    {
        this.GoToMainPage();
    }

    private void OnPrizeProgressReached()
    {
        this.prizeCompleteAnimation.Play(this.onCompletePrizeAnimationName);
    }

    public void OnCollectButton()
    {
        // currentScore is read for both animations and the credit before CollectButtonPressed
        // zeroes it. The earned text counts down to 0 while the balance counts up by the same
        // amount.
        this.currentEarnedScoreAnimation.Init(this.incrementScoreAnimation, GameManager.Instance.userData.currentSession.currentScore, 0, null);
        this.currentScoreAnimation.Init(this.incrementScoreAnimation, GameManager.Instance.userData.savedData.SoftCurrency,
            GameManager.Instance.userData.savedData.SoftCurrency + GameManager.Instance.userData.currentSession.currentScore, null);
        this.CollectButtonPressed(GameManager.Instance.userData.currentSession.currentScore);
        ActionsController.Instance.SendOnButtonEvent("GameOver-Collect");
    }

    public void OnDoubleCollectButton()
    {
        // Coins are only credited in the reward callback, and only when it reports the ad
        // finished.
        GameManager.Instance.adsController.DisplayRewarded(this.OnDoubleColelctButtonRewardComplete);
        ActionsController.Instance.SendOnButtonEvent("GameOver-DoubleCollect");
    }

    private void OnDoubleColelctButtonRewardComplete(bool _finished)
    {
        if (_finished)
        {
            // Since CollectButtonPressed zeroes currentScore, a double after a plain collect
            // computes 0 here.
            int score = GameManager.Instance.userData.currentSession.currentScore * GameSettings.DOUBLE_COINS_MULTIPLIER;
            this.currentEarned.text = score.ToString();
            this.currentEarnedScoreAnimation.Init(this.incrementScoreAnimation, score, 0, null);
            this.currentScoreAnimation.Init(this.incrementScoreAnimation, 
                GameManager.Instance.userData.savedData.SoftCurrency, GameManager.Instance.userData.savedData.SoftCurrency + score, null);

            this.CollectButtonPressed(score);
        }
    }

    private void CollectButtonPressed(int _softCurrency)
    {
        // Currency is added before SetupPrizeProgression because that method finds the pre-collect
        // balance by subtracting the amount back out. The session score is cleared last so the
        // run's coins are credited once.
        GameManager.Instance.userData.savedData.SoftCurrency += _softCurrency;

        this.SetupPrizeProgression(_softCurrency);
        GameManager.Instance.userData.currentSession.currentScore = 0;
    }

    public void GoToWinAPrizePage()
    {
        ActionsController.Instance.SendPlayButtonSound();
        UIManager.Instance.ChangePage((int)Pages.WINAPRIZE);
        ActionsController.Instance.SendOnButtonEvent("GameOver-WinAPrize");
    }

    public void GoToMainPage()
    {
        // Scores are reset before the ad. stopRayClick is on during the interstitial and turned
        // off in OnInterstitialEnds; Show also turns it off.
        GameManager.Instance.userData.currentSession.ResetScores();

        GameManager.Instance.adsController.ShowInterstitial(this.OnInterstitialEnds);
        this.stopRayClick.SetActive(true);
    }

    private void OnInterstitialEnds()
    {
        ActionsController.Instance.SendPlayButtonSound();
        UIManager.Instance.ChangePage((int)Pages.TITLE);
        this.stopRayClick.SetActive(false);
    }

    public void GoToModesPage()
    {
        GameManager.Instance.userData.currentSession.ResetScores();
        UIManager.Instance.ChangePage((int)Pages.WORLD);
    }

    public void OnRestartButton()
    {
        // Same pattern as GoToMainPage, but after the ad OnModeInterstitialEnds reloads the
        // current level with its level, world and settings and opens the game page.
        GameManager.Instance.userData.currentSession.ResetScores();

        GameManager.Instance.adsController.ShowInterstitial(this.OnModeInterstitialEnds);
        this.stopRayClick.SetActive(true);
    }

    private void OnModeInterstitialEnds()
    {
        ActionsController.Instance.SendOnStartGame(GameManager.Instance.levelController.currentLevel, false);
        GameManager.Instance.levelLoader.LoadLevel(GameManager.Instance.levelController.currentLevel.level, GameManager.Instance.levelController.currentLevel.world, 
            GameManager.Instance.levelController.currentLevel.levelSetting, null);
        UIManager.Instance.ChangePage((int)Pages.GAME);
    }

    public void ShowLeaderBoards()
    {
        ActionsController.Instance.SendPlayButtonSound();
        ActionsController.Instance.SendOnButtonEvent("GameOver-Leaderboards");
        GameManager.Instance.projectSDK.ShowLeaderboards();
    }

    private void Update()
    {
        // Waits for a tap to resume after a checkpoint continue, except while the page is
        // animating. Taps over UI elements are ignored so the page's buttons still work. The
        // index-0 overload checks the first touch and the parameterless one the mouse.
        if (this.inContinue && !this.inAnimation)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0) || UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                {
                    return;
                }

                this.OnContinueTap();
            }
        }
    }

    private void CheckContinue()
    {
        // The continue offer needs a non-prototyping game state and a run not already continued
        // from a checkpoint. Then either more hits than continueFromCheckpointMinScore, or an
        // active streak on a plain level, qualifies.
        if (DesignData.Instance.Settings.gameState != GameState.Prototyping && 
            !GameManager.Instance.userData.currentSession.fromCheckpoint)
        {
            if (GameManager.Instance.userData.currentSession.nrOfhitsThisGame > DesignData.Instance.Settings.continueFromCheckpointMinScore ||
                (!GameManager.Instance.levelController.currentLevel.isMode && 
                !GameManager.Instance.levelController.currentLevel.isendless && 
                GameManager.Instance.userData.currentSession.inStreak))
            {
                // Set when the offer is made, not when it is accepted. A later game over skips the
                // offer while the flag stays set.
                GameManager.Instance.userData.currentSession.fromCheckpoint = true;
                this.continueContainer.Init(this.OnFinishRewarded, this.OnContinueExpires);
            }
            else
            {
                this.continueContainer.gameObject.SetActive(false);
            }

        }
        else
        {
            this.continueContainer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called by the continue popup after its reward. It swaps to the continue view, sets
    /// inContinue so Update waits for a tap, and restores the player and level to the checkpoint.
    /// </summary>
    private void OnFinishRewarded()
    {
        this.gameOverContainer.SetActive(false);
        this.continueFromCheckpointContainer.SetActive(true);
        GameManager.Instance.userData.currentSession.fromCheckpoint = true;
        this.inContinue = true;

        GameManager.Instance.playerManager.ResetPlayerFromCheckpoint();
        GameManager.Instance.levelLoader.ResetFromCheckpoint();
        GameManager.Instance.playerManager.cameraFollow.StopBlur();
    }

    private void OnContinueTap()
    {
        // inContinue is cleared first so further taps in Update do nothing.
        this.inContinue = false;
        UIManager.Instance.ChangePage((int)Pages.GAME);
        GameManager.Instance.playerManager.ExitIdleState();
    }

    private void OnContinueExpires()
    {
        this.continueContainer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only animates the displayed balance up by _number from its current value; SoftCurrency
    /// itself is not changed.
    /// </summary>
    public void DisplayEarned(int _number)
    {
        this.scoreAnim.IncreaseScore(GameManager.Instance.userData.savedData.SoftCurrency, GameManager.Instance.userData.savedData.SoftCurrency + _number);
    }
}
