using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Boots the game (user data, cohort, services, main page) and turns the run's events into level results.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set to the first GameManager to wake; any later one destroys itself in Awake.
    /// </summary>
    public static GameManager Instance
    {
        get;
        private set;
    }

    public static string DEBUG_MESSAGE = string.Empty;

    //the geo-location service CrossPromotionManager asks: it answers when we are online
    private const string PING_URL = "https://freegeoip.app/json/";

    [Header("Dev Parameters")]
    public LevelController levelController;
    public LevelLoader levelLoader;
    public PlayerController playerManager;
    public SkinManager skinManager;
    public AchievementManager achManager;
    public AudioManager audioManager;
    public CrossPromotionManager crossPromotionManager;
    public BallCoverController ballCoverController;
    public EnvironmentManager environmentManager;

    /// <summary>The platform SDK, given by the scene.</summary>
    public IProjectSDK projectSDK;

    [HideInInspector]
    public LayerPrefab deathLayer;

    [HideInInspector]
    public UserData userData;
    [HideInInspector]
    public AdsController adsController;
    [HideInInspector]
    public IAPController iapController;

    private AnalyticsController analyticsController;

    #region Boot
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // The return keeps a second copy from subscribing to ActionsController, which would
            // make every game event handled twice.
            Destroy(gameObject);
            return;
        }

        userData = new UserData();
        adsController = new AdsController();

        ActionsController.Instance.onStartGame += OnStartGame;
        ActionsController.Instance.onPlayerDeath += OnPlayerDeath;
        ActionsController.Instance.onFinishLevel += OnFinishLevel;
        ActionsController.Instance.onFinishStage += OnFinishStage;
    }

    private void Start()
    {
        analyticsController = new AnalyticsController();
        // iapController is assigned inside the call, so it is set before the SDK is handed it and
        // before the login event and cohort steps.
        projectSDK.RegisterPurchaseDelegate(iapController = new IAPController());
        projectSDK.SendLoginEvent();

        // A saved cohort is used as it is; only a run with an empty saved name asks the SDK, whose
        // answer may come later.
        if (string.IsNullOrEmpty(userData.savedData.CohortName))
        {
            projectSDK.GetCohortName(OnCohortReceived);
        }
        else
        {
            OnCohortReceived(userData.savedData.CohortName);
        }
    }

    private void OnCohortReceived(string _cohortName)
    {
        // The cohort is saved and announced only when the name differs from the saved one, so a
        // run that starts from a saved cohort sends no change.
        if (userData.savedData.CohortName != _cohortName)
        {
            userData.savedData.CohortName = _cohortName;
            ActionsController.Instance.SendOnCohortChanged(_cohortName);
        }

        // Example: "Cohort: B / API: 26"; off Android the API part is 0.
        DEBUG_MESSAGE = "Cohort: " + _cohortName + " / API: " + getApiInt();

        ApplyCohort(_cohortName);

        // The controllers init only after the cohort's settings are applied and announced.
        levelController.Init();
        adsController.Init();
        achManager.Init();
        ((GameOverPage)UIManager.Instance.menuPages[(int)MenuPages.GameOverPage]).InitLabels();

        //the main page loads the default level (LoadDefault) when it shows; the loading screen over it starts the audio
        UIManager.Instance.ChangePage((int)MenuPages.MainPage);
        UIManager.Instance.loadingPopup.Open();
    }

    private void ApplyCohort(string _cohortName)
    {
        DesignData.Instance.Settings.ApplyCohort(DesignData.Instance.CohortSettings.GetCohort(_cohortName));
        ActionsController.Instance.SendOnChangeSettings();
    }
    #endregion

    #region Game Flow
    /// <summary>
    /// Restarts the game data for the main page: the player waits and the default level is loaded again.
    /// </summary>
    public void LoadDefault()
    {
        PlayerController.playerState = PlayerState.IDLE;
        levelController.LoadDefault();
    }

    /// <summary>
    /// Applies the given cohort's settings when they are not the ones in use (modes play with their own cohort).
    /// </summary>
    public void ChangeModeCohort(string _cohortName)
    {
        // For the same name nothing is reapplied and OnChangeSettings is not sent.
        if (DesignData.Instance.Settings.currentCohortName != _cohortName)
        {
            ApplyCohort(_cohortName);
        }
    }

    private void OnStartGame(LevelInfo _level, bool _fromMain)
    {
        levelController.currentLevel = _level;

        // The per-run counters are cleared at every start.
        userData.currentSession.currentProgression = 0;
        userData.currentSession.nrOfhitsThisGame = 0;
        userData.currentSession.fromCheckpoint = false;

        // The player exists before the state turns ALIVE.
        playerManager.CreatePlayer(_level.playerType);
        PlayerController.playerState = PlayerState.ALIVE;
    }

    private void OnPlayerDeath(int _layerIndex)
    {
        // Only the first death of a run counts: later reports add no plays and schedule no second
        // LoseLevel.
        if (PlayerController.playerState == PlayerState.DEAD)
        {
            return;
        }

        PlayerController.playerState = PlayerState.DEAD;
        userData.currentSession.playsLost++;
        userData.savedData.TotalGamesPlayed++;

        ActionsController.Instance.SendOnGamePlayed();

        // Invoke finds LoseLevel by its name, so renaming that method breaks this without a
        // compile error; the delay runs on scaled time.
        Invoke("LoseLevel", DesignData.Instance.Settings.gameOverDeathDelay);
    }

    private void LoseLevel()
    {
        // The level is read when the delay ends; endless levels report the endless score.
        levelController.OnLose(levelController.currentLevel.isendless ? userData.currentSession.currentEndlessScore : userData.currentSession.currentScore);
    }

    private void OnFinishLevel()
    {
        PlayerController.playerState = PlayerState.IDLE;
        userData.currentSession.playsWon++;
        userData.savedData.TotalGamesPlayed++;

        //the stage game sends this from its last stage (LevelController), after finishing it
        if (!DesignData.Instance.Settings.IsStageGame)
        {
            levelController.OnLevelFinish();
        }

        ActionsController.Instance.SendAfterFinishLevel();
    }

    private void OnFinishStage()
    {
        levelController.OnStageFinish();
    }
    #endregion

    #region Services
    public void AddFreeCoins(int _coins)
    {
        ActionsController.Instance.SendOnPlayerCollectSoftCurrency(_coins);
    }

    public void RegisterGiftNotification()
    {
        StartCoroutine(GiftNotification());
    }

    //the gift page registers before it sets the next gift time: the notification takes it at the end of the frame
    private IEnumerator GiftNotification()
    {
        yield return new WaitForEndOfFrame();
        Debug.Log("[GameManager] Gift notification registered for " + userData.savedData.OpenGiftTimer);
    }

    public void ShowEndlessNextStarPopup()
    {
        ModInformation _modInfo = userData.savedData.GetMainModeInfo();
        // 0 stars or fewer aim at endlessFirstStar, 1 at endlessSecondStar, 2 or more at
        // endlessThirdStar.
        int _nextStarScore = _modInfo.CurrentStars <= 0 ? DesignData.Instance.Settings.endlessFirstStar :
            _modInfo.CurrentStars == 1 ? DesignData.Instance.Settings.endlessSecondStar : DesignData.Instance.Settings.endlessThirdStar;

        UIManager.Instance.nextStarPopup.OpenPopup(_modInfo.CurrentStars, _modInfo.CurrentEndlessScore, _nextStarScore);
    }

    /// <summary>
    /// Asks the geo-location server: _online when it answers, _offline on a network error.
    /// </summary>
    public void SilentPingService(Action _online, Action _offline)
    {
        StartCoroutine(PingService(_online, _offline));
    }

    private IEnumerator PingService(Action _online, Action _offline)
    {
        UnityWebRequest www = UnityWebRequest.Get(PING_URL);
        yield return www.SendWebRequest();

        // Only a network failure counts as offline: an HTTP error such as 404 still means the
        // server answered, so _online runs.
        if (www.isNetworkError)
        {
            _offline?.Invoke();
        }
        else
        {
            _online?.Invoke();
        }
    }

    public void Vibrate()
    {
        // Both the design switch and the player's own setting must be on.
        if (DesignData.Instance.Settings.useVibration && userData.savedData.IsVibrationOn)
        {
            Handheld.Vibrate();
        }
    }

    public void VibrateMedium()
    {
        //the device has one vibration: the medium one is the same call
        Vibrate();
    }

    /// <summary>
    /// Old Android versions and narrow screens (the cohort's thresholds) are low end; any other device is not.
    /// </summary>
    public bool IsLowEndDevice()
    {
        int _api = getApiInt();
        // API 0 (not Android) is never low end, even on a narrow screen. With a threshold of 24,
        // API 23 is low end, and API 29 is too when Screen.width is under androidWidthThreshold.
        return _api > 0 && (_api < DesignData.Instance.Settings.androidLowendDeviceOS || Screen.width < DesignData.Instance.Settings.androidWidthThreshold);
    }

    /// <summary>
    /// The Android API level, read from SystemInfo ("Android OS 8.0.0 / API-26 ..."); 0 when the device is not Android.
    /// </summary>
    public static int getApiInt()
    {
        string _os = SystemInfo.operatingSystem;
        int _index = _os.IndexOf("API-");
        if (_index < 0)
        {
            return 0;
        }

        int _end = _index + 4;
        // Takes the digits after "API-": "API-26 (...)" gives "26"; no digit there gives an empty
        // string.
        while (_end < _os.Length && char.IsDigit(_os[_end]))
        {
            _end++;
        }

        int _api;
        // A failed parse (empty or too large) leaves 0.
        int.TryParse(_os.Substring(_index + 4, _end - _index - 4), out _api);
        return _api;
    }
    #endregion

    #region Debug
    public void DebugChangeEnvironmentColor(string _r, string _g, string _b)
    {
        DebugChangeEnvironment(new Color(ParseColorValue(_r), ParseColorValue(_g), ParseColorValue(_b)));
    }

    public void DebugChangeEnvironment(Color _color)
    {
        environmentManager.DebugChangeBackgroundColor(_color);
    }

    public void DebugChangeCohort(string _cohortName)
    {
        // An unknown cohort name changes nothing, not even the saved name.
        if (DesignData.Instance.CohortSettings.GetCohort(_cohortName) == null)
            return;
        userData.savedData.CohortName = _cohortName;
        ActionsController.Instance.SendOnCohortChanged(_cohortName);

        // The settings are applied only if they differ from the current cohort's; the default
        // level reloads either way.
        ChangeModeCohort(_cohortName);
        LoadDefault();
    }

    private float ParseColorValue(string _value)
    {
        float _color;
        float.TryParse(_value, out _color);
        // "255" gives 1 and "128" about 0.502; text that does not parse gives 0, and values above
        // 255 are not clamped, so they give more than 1.
        return _color / 255f;
    }
    #endregion
}
