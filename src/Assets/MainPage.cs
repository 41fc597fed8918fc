/*
 * Runs the main menu page. Each time it is shown, Show reads the design settings and saved player
 * data to decide which buttons, hints, score texts, cross-promotion, store badge, world buttons
 * and booster button to display, and resets the game data. While the page is not animating, Update
 * starts the main endless game on any click that is not over a UI element. The no-ads button is
 * disabled while a purchase is in progress. It comes back when the purchase fails or 3 seconds
 * pass, and it is hidden for good once the remove-ads action fires. The remaining public methods
 * are UI button handlers, including a debug panel that edits the level, cohort, colours and saved
 * progression.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.EventSystems;
using OldMoatGames;

/// <summary>
/// This is the type of the game loading page
/// </summary>
public class MainPage : AbstractMenuPage
{
    #region INSPECTOR

    /// <summary>
    /// Level threshold for the worlds button: the active button shows once CurrentEndlessLevelIndex
    /// is at or above this value, and the locked popup quotes it.
    /// </summary>
    [Header("Design Parameters")]
    [SerializeField] private int worldsUnlockReachLevel;
    /// <summary>
    /// The debug button needs both this flag and the settings' showDebug, but Show fills the debug
    /// labels whenever this flag alone is set.
    /// </summary>
    [Header("Debug Screen")]
    [SerializeField] private bool activateDebug;

    //Buttons implemented on the screen
    [Space(40)]
    [Header("Dev Parameters")]

    [SerializeField] private UILevelStageProgression levelStageProgression;

    [SerializeField] private Text softCurrencyUI;
    /// <summary>
    /// The normal and stage score texts are alternatives; Show enables one of them and stores it in
    /// currentScore.
    /// </summary>
    [SerializeField] private Text normalCurrentScore;
    [SerializeField] private Text stageCurrentScore;
    [SerializeField] private Text bestScore;
    [SerializeField] private RectTransform progressBar;

    /// <summary>
    /// Shown only when the settings enable that scoring mode; Show recolours all of its child Text
    /// components with the skin's score colour.
    /// </summary>
    [SerializeField] private GameObject voodoScoringContainer;
    [SerializeField] private GameObject inviteFriendsContainer;

    [SerializeField] private GameObject boosterButton;
    [SerializeField] private GameObject virbationOn;
    [SerializeField] private GameObject virbationOff;
    [SerializeField] private GameObject shopButton;
    [SerializeField] private GameObject restoreButton;
    [SerializeField] private GameObject worldInactiveButton;
    [SerializeField] private GameObject worldActiveButton;
    [SerializeField] private GameObject shopWarning;
    [SerializeField] private GameObject ldbButton;
    [SerializeField] private GameObject animatedGifContainer;
    [SerializeField] private GameObject worldButton;
    [SerializeField] private GameObject endlessButton;

    [SerializeField] private AnimatedGifPlayer animatedGifPlayer;
    [SerializeField] private Text crossPromotionName;

    [SerializeField] private Animation storeAnimation;
    /// <summary>
    /// Set non-interactable while a no-ads purchase is pending, so a second tap cannot start
    /// another purchase.
    /// </summary>
    [SerializeField] private Button noAdsButton;

    [SerializeField] private Image storeButtonImage;
    [SerializeField] private Image progressBarImage;
    [SerializeField] private Image storeAchProgress;

    [SerializeField] private Text currentLevelText;
    [SerializeField] private Text nextLevelText;

    [Header("Level/Modes hints")]
    [SerializeField] private GameObject modesHint;
    [SerializeField] private GameObject endlessHint;

    [Space(40)]
    [Header("Debug Parameters")]
    [SerializeField] private GameObject debugButton;
    [SerializeField] private GameObject debugPanel;
    [SerializeField] private EditDebugLevel debugLevelPanel;
    [SerializeField] private InputField r, g, b;
    [SerializeField] private InputField cohort;
    [SerializeField] private InputField levelInput;
    [SerializeField] private InputField levelProgressionInput;
    [SerializeField] private Text currentCohortValue, debugText, currentLevelValue, currentEnviromentValue;

    #endregion // INSPECTOR

    /// <summary>
    /// Holds either stageCurrentScore or normalCurrentScore, depending on IsStageGame; it stays
    /// null until the first Show.
    /// </summary>
    private Text currentScore;
    /// <summary>
    /// The promotion picked by the last DisplayCrossPromotion call; while it is null,
    /// OnCrossPromotionLink does nothing.
    /// </summary>
    private CrossPromotionDesign currentCPD;
    /// <summary>
    /// Pending-purchase flag paired with onNoAdTimer; Update re-enables the button once Time.time
    /// reaches the timer, unless a purchase callback has already cleared the flag.
    /// </summary>
    private bool onNoAdClick;
    private float onNoAdTimer;

    /// <summary>
    /// Minimum visible fill for the store progress ring when any progress exists; see
    /// CheckStoreButton.
    /// </summary>
    public float progressionStoreOffset = 0.2f;

    [Header("Restart Game Parameters")]
    [SerializeField] private int inviteFriendsFrequency = 3;

    /// <summary>
    /// Example with 3 and 5: the booster button shows at TotalLogin 8, 13, 18 and so on, but not at
    /// 3, because the count must be strictly greater than the minimum.
    /// </summary>
    [SerializeField] private int minimLoginsToDisplayBoosterButton = 3;
    [SerializeField] private int boosterButtonLoginFrequency = 5;

    protected override void Awake()
    {
        base.Awake();

        // Lets the page react to a remove-ads purchase that is reported through the actions
        // controller, not only to its own button.
        ActionsController.Instance.onRemoveAdsPurchased += NoAdsPurchased;
    }

    private void Start()
    {
        // Both conditions are required; otherwise the button is explicitly hidden, so no scene
        // default carries over.
        if(DesignData.Instance.Settings.showDebug && activateDebug)
        {
            debugButton.SetActive(true);
        }
        else
        {
            debugButton.SetActive(false);
        }
    }

    public void OnStartGame()
    {
        ActionsController.Instance.SendPlayButtonSound();

        ActionsController.Instance.SendOnStartGame(GameManager.Instance.levelController.mainEndlessLevel, true);

        UIManager.Instance.ChangePage((int)MenuPages.InGamePage);
    }

    public void OnChangeSoundButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        ActionsController.Instance.SendOnButtonEvent("MainPage-Sound");

        UIManager.Instance.OpenSoundPopup();
    }

    public override void Show()
    {
        base.Show();

        // Reapplies the saved cohort before any of the settings below are read in this method.
        GameManager.Instance.ChangeModeCohort(GameManager.Instance.userData.savedData.CohortName);
        worldButton.SetActive(DesignData.Instance.Settings.useModes);
        endlessButton.SetActive(DesignData.Instance.Settings.useMainEndless);

        GameManager.Instance.adsController.ShowBanner();

        #region Check Achievements
        GameManager.Instance.achManager.GetUnlockedAchievements();

        #endregion

        //Restarting GameData
        GameManager.Instance.LoadDefault();

        #region Display Mode/Endless hint
        CheckHints();
        #endregion

        #region Display CrossPromotion

        // Example: with a minimum of 5 and 4 games played, the promotion container is hidden.
        bool displayPromotions = DesignData.Instance.Settings.crossPromotionMinGamesToDisplay <= GameManager.Instance.userData.savedData.TotalGamesPlayed;
        if (displayPromotions)
            DisplayCrossPromotion();
        else
            animatedGifContainer.gameObject.SetActive(false);

        #endregion

        #region Scoring mode
        //score setup regarding game design
        progressBar.gameObject.SetActive(!DesignData.Instance.Settings.IsStageGame);
        levelStageProgression.gameObject.SetActive(DesignData.Instance.Settings.IsStageGame);
        levelStageProgression.InitStageProgression();
        normalCurrentScore.gameObject.SetActive(!DesignData.Instance.Settings.IsStageGame);
        stageCurrentScore.gameObject.SetActive(DesignData.Instance.Settings.IsStageGame);
        // This selection must happen before the colour and text assignments below, which all go
        // through currentScore.
        currentScore = DesignData.Instance.Settings.IsStageGame ? stageCurrentScore : normalCurrentScore;

        //soo.. we scored a point.. in the menu.. weird..
        voodoScoringContainer.SetActive(DesignData.Instance.Settings.useVoodooScoring);
        // Score numbers are written only in this scoring mode; otherwise currentScore keeps its
        // old text but still gets recoloured below.
        if (DesignData.Instance.Settings.useVoodooScoring)
        {
            Text[] texts = voodoScoringContainer.GetComponentsInChildren<Text>();
            foreach (var t in texts)
                t.color = DesignData.Instance.Settings.environmentSkin.uiScoreColor;

            currentScore.text = GameManager.Instance.userData.currentSession.currentScore.ToString();
            bestScore.text = "BEST:" + GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentBestScore;
        }

        bestScore.color = DesignData.Instance.Settings.environmentSkin.uiScoreColor;
        // GetComponent<Shadow>() assumes the object has a Shadow component; without one, this line
        // throws a null reference. The same applies to currentScore and softCurrencyUI.
        bestScore.gameObject.GetComponent<Shadow>().effectColor = DesignData.Instance.Settings.environmentSkin.uiScoreShadowColor;

        //Regardless.. it's the score.. it has to be displayed...
        currentScore.color = DesignData.Instance.Settings.environmentSkin.uiScoreColor;
        currentScore.gameObject.GetComponent<Shadow>().effectColor = DesignData.Instance.Settings.environmentSkin.uiScoreShadowColor;
        #endregion

        softCurrencyUI.gameObject.SetActive(DesignData.Instance.Settings.displayCoins);
        softCurrencyUI.color = DesignData.Instance.Settings.environmentSkin.uiScoreColor;
        softCurrencyUI.gameObject.GetComponent<Shadow>().effectColor = DesignData.Instance.Settings.environmentSkin.uiScoreShadowColor;

        //We display the coins regardless
        softCurrencyUI.text = GameManager.Instance.userData.savedData.SoftCurrency.ToString();

        //We check if we should display the noAd button on platforms..
        noAdsButton.gameObject.SetActive(DesignData.Instance.Settings.gameState !=
                                         GameState.Prototyping &&
                                         DesignData.Instance.Settings.gameState !=
                                         GameState.KeyIterative &&
                                         !GameManager.Instance.userData.savedData.RemoveAds);
                                       

        //setup in game progression
        currentLevelText.text = GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex.ToString();
        // The labels show the current endless level and the next one, for example 7 and 8; the bar
        // starts empty on every Show.
        nextLevelText.text = (GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex + 1).ToString();
        progressBarImage.fillAmount = 0;

        //Store button/ worlds locked
        CheckStoreButton();
        CheckWorldUnlock();

        // Booster visibility is recomputed on every Show, using the modulo rule described at
        // minimLoginsToDisplayBoosterButton.
        if (GameManager.Instance.userData.savedData.TotalLogin > minimLoginsToDisplayBoosterButton && (GameManager.Instance.userData.savedData.TotalLogin - minimLoginsToDisplayBoosterButton) % boosterButtonLoginFrequency == 0)
        {
            boosterButton.SetActive(true);
        }
        else
        {
            boosterButton.SetActive(false);
        }

        // Fills the debug labels even while the panel itself is closed.
        if(activateDebug)
            InitDebugPanel();
    }

    /// <summary>
    /// Shows at most one hint per Show, and the modes hint wins when both qualify. Setting the
    /// matching "displayed" flag keeps that hint from showing again while the flag stays set.
    /// </summary>
    private void CheckHints()
    {
        modesHint.SetActive(false);
        endlessHint.SetActive(false);

        // Example: with modes enabled, neither flag set, and minGamesToDisplayModesHint 3 against
        // 3 games played, this is true.
        bool displayModesHint = DesignData.Instance.Settings.useModes && !GameManager.Instance.userData.savedData.PlayedModesHintDisplayed &&
                                !GameManager.Instance.userData.savedData.HasPlayedModes &&
                                DesignData.Instance.Settings.minGamesToDisplayModesHint <=
                                GameManager.Instance.userData.savedData.TotalGamesPlayed;

        bool displayEndlessHint = DesignData.Instance.Settings.useMainEndless && 
                                  !GameManager.Instance.userData.savedData.PlayedEndlessHintDisplayed &&
                                  !GameManager.Instance.userData.savedData.HasPlayedEndless && 
                                  DesignData.Instance.Settings.minGamesToDisplayEndlessHint <= 
                                  GameManager.Instance.userData.savedData.TotalGamesPlayed;

        if (displayModesHint)
        {
            modesHint.SetActive(true);
            GameManager.Instance.userData.savedData.PlayedModesHintDisplayed = true;
        }
        else if (displayEndlessHint)
        {
            endlessHint.SetActive(true);
            GameManager.Instance.userData.savedData.PlayedEndlessHintDisplayed = true;
        }
    }

    /// <summary>
    /// Picks the next promotion from the manager and plays one of its gif links chosen with
    /// Random.Range, whose upper bound is exclusive, after appending ".gif". The container is
    /// hidden when there is no player or no promotion.
    /// </summary>
    private void DisplayCrossPromotion()
    {
        if (animatedGifPlayer != null)
        {
            currentCPD = GameManager.Instance.crossPromotionManager.GetNextPromotion();

            if (currentCPD != null)
            {
                animatedGifContainer.gameObject.SetActive(true);
                crossPromotionName.text = currentCPD.crossName;
                animatedGifPlayer.LoadAndPlayGif(currentCPD.gifLink[Random.Range(0, currentCPD.gifLink.Length)] + ".gif");
            }
            else
            {
                animatedGifContainer.gameObject.SetActive(false);
            }
        }
        else
        {
            animatedGifContainer.gameObject.SetActive(false);
        }
    }

    public void OnCrossPromotionLink()
    {
        if (currentCPD == null)
            return;

        ActionsController.Instance.SendOnCrossPromotionLink(currentCPD.crossName);
        ActionsController.Instance.SendOnButtonEvent("MainPage-CrossPromotionLink-" + currentCPD.crossName + " - in ch - " + GameManager.Instance.userData.savedData.CohortName);
        // Uses the iOS link on the iPhone player and the Android link on every other platform.
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? currentCPD.iosLink : currentCPD.androidLink);
    }

    // Update is called once per frame
    private void Update ()
    {
        //IF on the main menu AND/OR not in transition between menus.. and we click
        if (Input.GetMouseButtonDown(0) && !inAnimation)
        {
            // Checks both touch id 0 and the mouse pointer, so taps on buttons go to those buttons
            // instead of starting a game.
            if (EventSystem.current.IsPointerOverGameObject(0) || EventSystem.current.IsPointerOverGameObject())
                return;

            OnStartGame();
        }

        //No ad on click
        if (onNoAdClick && onNoAdTimer <= Time.time)
        {
            // Timeout path: after the 3 seconds set in OnNoAdsButton, the button becomes usable
            // again even if no purchase callback arrived.
            noAdsButton.interactable = true;
            onNoAdClick = false;
        }
    }

    public void OnShareButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        ActionsController.Instance.SendOnButtonEvent("MainPage-ShareButton");

        UIManager.Instance.OpenInvitePopup();
    }

    public void OnLockedWorldButton()
    {
        UIManager.Instance.OpenInformationPopup("Worlds", "You have to reach level " + worldsUnlockReachLevel + " to unlock this!", "OK");
    }

    public void OnUnlockedWorldButton()
    {
        UIManager.Instance.ChangePage((int)MenuPages.GamemodsPage);
    }


    private void CheckWorldUnlock()
    {
        int currentLevel = GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex;
        // The two world buttons are complementary. Example: with a threshold of 10, level 9 shows
        // the locked button and level 10 shows the active one.
        worldActiveButton.SetActive(currentLevel >= worldsUnlockReachLevel);
        worldInactiveButton.SetActive(currentLevel < worldsUnlockReachLevel);
    }

    private void CheckStoreButton()
    {
        // When achievements are off, the store animation object is hidden, and the warning and
        // progress fill are left as they were.
        if (!DesignData.Instance.Settings.activeAchievements)
        {
            storeAnimation.gameObject.SetActive(false);
            return;
        }

        bool shopCondition = GameManager.Instance.userData.savedData.HasUnplayedSkin;
        shopWarning.SetActive(shopCondition);

        if (shopCondition)
            storeAnimation.Play();
        else
            storeAnimation.Stop();


        // Remaps any positive progress into the range from progressionStoreOffset to 1. Example
        // with 0.2: progress 0.5 gives 0.5 × 0.8 + 0.2 = 0.6, progress 1 stays 1, and 0 stays 0.
        float progression = GameManager.Instance.achManager.CurrentProgress;
        if (progression > 0)
            progression = progression * (1 - progressionStoreOffset) + progressionStoreOffset;

        storeAchProgress.fillAmount = progression;

    }


    public void OnAboutUsButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        ActionsController.Instance.SendOnButtonEvent("MainPage-AboutUs");

        UIManager.Instance.ChangePage((int)MenuPages.AboutUsPage);
    }

    public void OnStoreButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        ActionsController.Instance.SendOnButtonEvent("MainPage-Store");

        UIManager.Instance.ChangePage((int)MenuPages.CharacterSelectPage);
    }

    public void OnLeaderboardsBtn()
    {
        ActionsController.Instance.SendPlayButtonSound();
        ActionsController.Instance.SendOnButtonEvent("MainPage-Leaderboards");

        GameManager.Instance.projectSDK.ShowLeaderboards();
    }

    public void OnLevelSelectorPage()
    {
        ActionsController.Instance.SendPlayButtonSound();
        ActionsController.Instance.SendOnButtonEvent("MainPage-Levels");

        UIManager.Instance.ChangePage((int)MenuPages.LevelSelectorPage);
    }

    public void OnModLevelPlage()
    {
        ActionsController.Instance.SendPlayButtonSound();
        ActionsController.Instance.SendOnButtonEvent("MainPage-Modes");

        UIManager.Instance.ChangePage((int)MenuPages.GamemodsPage);
    }

    /// <summary>
    /// Passes null as the success callback and OnNoAdsFailed for failure. The button stays disabled
    /// until a failure, the remove-ads action, or the 3-second timeout in Update.
    /// </summary>
    public void OnNoAdsButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        ActionsController.Instance.SendOnButtonEvent("MainPage-NoAds");

        noAdsButton.interactable = false;
        onNoAdTimer = Time.time + 3f;
        onNoAdClick = true;
        GameManager.Instance.iapController.PurchaseNoAds(null, OnNoAdsFailed);
    }

    /// <summary>
    /// Performs the same reset as OnNoAdsFailed, for callers that pass the product and failure
    /// reason.
    /// </summary>
    public void OnNoAdsPurchaseFail(Product _prod, PurchaseFailureReason _reason)
    {
        Debug.LogError("[MainPage] No Ads failed to purchase");
        noAdsButton.interactable = true;
        onNoAdClick = false;
    }

    public void OnNoAdsCompleted(Product _product)
    {
        Debug.LogError("[MainPage] No Ads purchased successfully");
        NoAdsPurchased();
    }

    /// <summary>
    /// Sets RemoveAds so later Shows keep the button hidden, and clears the pending flag so Update
    /// does not re-enable a hidden button.
    /// </summary>
    private void NoAdsPurchased()
    {
        noAdsButton.gameObject.SetActive(false);
        GameManager.Instance.userData.savedData.RemoveAds = true;
        onNoAdClick = false;

        GameManager.Instance.adsController.HideBanner();
    }

    private void OnNoAdsFailed()
    {
        noAdsButton.interactable = true;
        onNoAdClick = false;
    }

    //On Iteration
    public void OnBoostCoinButton()
    {
        ActionsController.Instance.SendOnButtonEvent("MainPage-BoostCoin");
    }

    public void OnBoostVideoButton()
    {
        ActionsController.Instance.SendOnButtonEvent("MainPage-BoostVideo");
        // The reward callback only logs whether the video finished.
        GameManager.Instance.adsController.DisplayRewarded(OnBoostVideRewardComplete);
    }

    private void OnBoostVideRewardComplete(bool _finished)
    {
        Debug.Log("[MainPage] Boost video reward complete: " + _finished);

    }

    /// <summary>
    /// Only hides the button and plays a sound. Unlike NoAdsPurchased, it does not set RemoveAds or
    /// hide the banner.
    /// </summary>
    public void OnNoAdsPurchased()
    {
        
        ActionsController.Instance.SendPlayButtonSound();

        noAdsButton.gameObject.SetActive(false);
    }

    public void OnRestoreButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
    }

    /// <summary>
    /// Closes both hints before opening the endless popup.
    /// </summary>
    public void OnPlayMainEndlessButton()
    {
        CloseHint();

        UIManager.Instance.playMainEndlessPopup.Open();
    }

    #region TestFunctions

    public void TestPopup()
    {
        UIManager.Instance.OpenInformationPopup("TestTitle", "teste info", "blabla", null);
    }

    public void TestAudio(int x)
    {
        GameManager.Instance.audioManager.ChangeBackgroundMusic(x);
    }

    /// <summary>
    /// Unlocks every level, every character index from 0 to playersSkins.Count - 1, and ad removal,
    /// then refreshes the level selector so it shows the new state.
    /// </summary>
    public void OnDebugAllLevels()
    {
        GameManager.Instance.userData.savedData.UnlockAllLevels();
        for (int i = 0; i < DesignData.Instance.PlayerSettings.playersSkins.Count; i++)
        {
            GameManager.Instance.userData.savedData.UnlockCharacter(i);
        }
        GameManager.Instance.userData.savedData.RemoveAds = true;

        UIManager.Instance.levelSelector.SetupData();
    }

    #endregion

    #region Debug Options
    public void OnDebugButton()
    {
        // Toggles the panel and refreshes its labels each time it opens.
        if (debugPanel.activeInHierarchy)
            debugPanel.SetActive(false);
        else
        {
            debugPanel.SetActive(true);
            InitDebugPanel();
        }
    }

    public void OnFieldChanged()
    {
        GameManager.Instance.DebugChangeEnvironmentColor(r.text, g.text, b.text);
    }

    public void OnChangeLevel()
    {
        // Loads the level named by the raw input text in the main endless world, then mirrors that
        // text and the current environment name in the labels.
        GameManager.Instance.levelLoader.LoadLevel(levelInput.text, DesignData.Instance.Settings.mainEndlessWorld);

        currentLevelValue.text = levelInput.text;
        currentEnviromentValue.text = DesignData.Instance.Settings.environmentSkin.environmentName;
    }

    public void OnCohortFieldChanged()
    {
        GameManager.Instance.DebugChangeCohort(cohort.text);
    }

    public void DebugOnChangeColor(Image _image)
    {
        GameManager.Instance.DebugChangeEnvironment(_image.color);
    }

    public void ResetProgression()
    {
        // Resets to level 1, reloads the level controller and game defaults, and then changes to
        // the main page again.
        GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex = 1;

        GameManager.Instance.levelController.LoadDefault();

        GameManager.Instance.LoadDefault();

        UIManager.Instance.ChangePage((int)MenuPages.MainPage);
    }

    public void SetLevelProgression()
    {
        if (levelProgressionInput != null)
        {
            int val = 0;
            // Non-numeric input is ignored. Numbers below 1 are clamped, so "0" or "-3" stores 1.
            if (int.TryParse(levelProgressionInput.text, out val))
            {
                GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex = Mathf.Max(1, val);

                GameManager.Instance.levelController.LoadDefault();

                GameManager.Instance.LoadDefault();

                UIManager.Instance.ChangePage((int)MenuPages.MainPage);
            }
        }
    }

    public void CloseHint()
    {
        modesHint.SetActive(false);
        endlessHint.SetActive(false);
    }

    private void InitDebugPanel()
    {
        //set wait texts!
        currentCohortValue.text = GameManager.Instance.userData.savedData.CohortName;
        // Reads the loader's currentLevel, so a level must already be loaded when the panel is
        // initialised.
        currentLevelValue.text = GameManager.Instance.levelLoader.currentLevel.name;
        currentEnviromentValue.text = DesignData.Instance.Settings.environmentSkin.environmentName;
        debugText.text = GameManager.DEBUG_MESSAGE;
    }

    public void OnGUI()
    {
    }

    public void OnEditDebugLevel()
    {
        // Swaps the debug panel for the level-edit panel, which is then told to show itself.
        debugPanel.SetActive(false);
        debugLevelPanel.gameObject.SetActive(true);
        debugLevelPanel.ShowEditDebugLevel();
    }

    #endregion

}
