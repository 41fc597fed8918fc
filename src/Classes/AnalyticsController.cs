/*
 * Turns gameplay actions broadcast by ActionsController into named analytics events sent through
 * the project SDK's SendCustomEvent, plus the SDK's dedicated start and end game calls. The
 * constructor subscribes every handler unless the design settings mark the build as Alpha, in
 * which case nothing is tracked. Each handler builds a string-keyed dictionary of parameters from
 * the current level, the saved data and the session data, then sends it. Handlers that need the
 * current level return early when it is null. Game over and level finish also send extra cohort
 * events alongside their main event.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsController
{
    /// <summary>
    /// These strings are the event names the analytics backend receives, so changing a value splits
    /// that event's reporting under a new name.
    /// </summary>
    const string GAME_OVER_EVENT_NAME     = "GameOver";
    const string CHANGE_COHORT_EVENT_NAME = "CohortChanged";
    const string GAME_START_EVENT_NAME    = "GameStart";
    const string CONTINUE_CHECKPOINT_EVENT_NAME = "ContinueFromCheckpoint";
    const string BUTTON_PRESSED_EVENT_NAME = "ButtonPressed";
    const string LEVEL_FINISH_EVENT_NAME = "LevelWin";
    const string COHORT_STATUS_EVENT_NAME = "CohortStatus";
    const string CROSS_PROM_LINK_EVENT_NAME = "CrossPromotion";

    /// <summary>
    /// Parameter keys sent inside each event's dictionary; several events share keys such as
    /// LevelName and LevelNumber so they can be compared across events.
    /// </summary>
    const string LINK_PARAMETER_NAME = "Link";
    const string SCORE_PARAMETER_NAME = "Score";
    const string COHORT_PARAMETER_NAME    = "CohortName";
    const string LEVEL_PARAMETER_NAME     = "LevelName";
    const string LEVEL_INDEX_PARAMETER_NAME = "LevelNumber";
    const string LEVEL_MODE_PARAMETER_NAME  = "GameModeName";
    const string LEVEL_PROGRESS_PARAMETER_NAME = "LevelProgress";
    const string LEVEL_TOTAL_COINS_PARAM_NAME = "TotalScore";
    const string IS_MODE_PARAMETER_NAME   = "IsMode";
    const string IS_EXTREME_PARAMETER_NAME = "IsExtreme";
    const string GAME_LOSS_PARAMETER_NAME = "TotalGamesLost";
    const string TOTAL_GAMES_PARAMETER_NAME = "TotalGamesPlayer";
    const string CURRENT_SKIN_PARAMETER_NAME = "CurrentSkin";
    const string LAYER_INDEX_PARAMETER_NAME = "LayerIndex";
    const string BUTTON_NAME_PARAMETER = "ButtonName";
    const string COHORT_STATUS_PARAMETER = "CohortName";

    public AnalyticsController()
    {
        // Only the Alpha game state disables tracking; every other state subscribes the handlers
        // here.
        if(DesignData.Instance.Settings.gameState != GameState.Alpha)
        {
            RegisterEvents();
        }
        else
        {
            Debug.Log("[AnalyticsController] Tracking are disabled in Alpha");
        }
    }

    /// <summary>
    /// Register all the methods responsible to send events in the ActionsController
    /// </summary>
    public void RegisterEvents()
    {
        ActionsController.Instance.onPlayerDeath += OnGameOver;
        ActionsController.Instance.onStartGame += OnGameStart;
        ActionsController.Instance.onCohortChanged += OnCohortChanged;
        ActionsController.Instance.onUseContinue += OnContinueFromCheckpoint;
        ActionsController.Instance.onButtonEvent += OnButtonEvent;
        ActionsController.Instance.onFinishLevel += OnLevelFinish;
        ActionsController.Instance.onCrossPromotionLink += OnCrossPromotionLink;
    }

    private void OnCrossPromotionLink(string _link)
    {
        // Sends the clicked link together with the total games played, so link clicks can be
        // related to how long the player has played.
        GameManager.Instance.projectSDK.SendCustomEvent(CROSS_PROM_LINK_EVENT_NAME, new Dictionary<string, object>() 
        { 
            {LINK_PARAMETER_NAME, _link }, 
            {TOTAL_GAMES_PARAMETER_NAME, GameManager.Instance.userData.savedData.TotalGamesPlayed} 
        });
    }

    /// <summary>
    /// This called when a button its pressed and we want to register it 
    /// </summary>
    /// <param name="_buttonName"></param>
    private void OnButtonEvent(string _buttonName)
    {
        GameManager.Instance.projectSDK.SendCustomEvent(BUTTON_PRESSED_EVENT_NAME, new Dictionary<string, object>() { { BUTTON_NAME_PARAMETER, _buttonName} });
    }

    /// <summary>
    /// This called when a player use the checkpoint
    /// </summary>
    private void OnContinueFromCheckpoint()
    {
        if(GameManager.Instance.levelController.currentLevel == null)
        {
            Debug.Log("[AnalyticsController] The current level is null, not sending event!");
        }

        // Only the current session score is attached to this event.
        GameManager.Instance.projectSDK.SendCustomEvent(CONTINUE_CHECKPOINT_EVENT_NAME, new Dictionary<string, object>() 
        {
            {SCORE_PARAMETER_NAME, GameManager.Instance.userData.currentSession.currentScore } 

        });
    }
    /// <summary>
    /// Control when the cohort its changed and send te event of this changed
    /// </summary>
    /// <param name="_cohortName"></param>
    private void OnCohortChanged(string _cohortName)
    {
        GameManager.Instance.projectSDK.SendCustomEvent(CHANGE_COHORT_EVENT_NAME, new Dictionary<string, object>() { { COHORT_PARAMETER_NAME, _cohortName } });
    }

    /// <summary>
    /// Called when the player loss
    /// </summary>
    public void OnGameOver(int _layerIndex)
    {
        // Reads the level from the level controller rather than from the action arguments, because
        // the death action only carries the layer index.
        LevelInfo levelInfo    = GameManager.Instance.levelController.currentLevel; //get the current level

        if (levelInfo == null)
        {
            Debug.Log("[AnalyticsController] The current level is null, not sending event!");
            return;
        }
        // GetOrCreateModInfo is keyed by the level's player type and world, and supplies the mode
        // name for this event.
        ModInformation modInfo = GameManager.Instance.userData.savedData.GetOrCreateModInfo(levelInfo.playerType, levelInfo.world); //get the current mod info

        //set parameters of the event
        Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {LEVEL_MODE_PARAMETER_NAME, modInfo.modName},                                                                               //Name of the current mode
                {LEVEL_PARAMETER_NAME , levelInfo.level },                                                                                  //The level name
                {LEVEL_INDEX_PARAMETER_NAME , GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex },                           //The level index
                {LEVEL_PROGRESS_PARAMETER_NAME, (GameManager.Instance.userData.currentSession.currentProgression/levelInfo.finishTarget) * 100f }, //Porcentage of the progress
                {LEVEL_TOTAL_COINS_PARAM_NAME, GameManager.Instance.userData.savedData.SoftCurrency },                                      //Total coins of the player
                {IS_MODE_PARAMETER_NAME, levelInfo.isMode },                                                                                //If the level is from a mod
                {LAYER_INDEX_PARAMETER_NAME, _layerIndex }

            };
        // Added after the initializer into the same dictionary, so the GameOver event carries
        // eight parameters.
        parameters.Add(CURRENT_SKIN_PARAMETER_NAME, GameManager.Instance.userData.savedData.CurrentCharacter );

        //send the event
        GameManager.Instance.projectSDK.SendCustomEvent(GAME_OVER_EVENT_NAME, parameters);

        // A second, separate event reports the player's cohort at every game over; the dictionary
        // is replaced so the GameOver parameters are not resent.
        parameters = new Dictionary<string, object>() { { COHORT_PARAMETER_NAME, GameManager.Instance.userData.savedData.CohortName}} ;
        GameManager.Instance.projectSDK.SendCustomEvent(COHORT_STATUS_EVENT_NAME, parameters);
    }

    /// <summary>
    /// Called when a level starts
    /// </summary>
    /// <param name="_level"></param>
    /// <param name="_isMain"></param>
    public void OnGameStart(LevelInfo _level, bool _isMain)
    {
        if (_level == null)
        {
            Debug.Log("[AnalyticsController] The current level is null, not sending event!");
            return;
        }

        string modName = string.Empty;

        // Main levels report the fixed main save name instead of looking up mod info, so main-mode
        // starts never create a mod info entry.
        if (_isMain)
            modName = GameSettings.MAIN_MODLEVEL_SAVE_NAME;

        else
            modName = GameManager.Instance.userData.savedData.GetOrCreateModInfo(_level.playerType, _level.world).modName;

        //set parameters of the event
        Dictionary<string, object> parameters = new Dictionary<string, object>()
        {
            {LEVEL_MODE_PARAMETER_NAME, modName },                                                                              //the current mod name
            {LEVEL_PARAMETER_NAME , _level.level },                                                                             //the level name
            {LEVEL_INDEX_PARAMETER_NAME , GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex },                   //the level index
            {IS_MODE_PARAMETER_NAME, _level.isMode},                                                                            //if the level belongs to a mod
            {IS_EXTREME_PARAMETER_NAME, _level.isExtreme}
        };

        //send the event
        GameManager.Instance.projectSDK.SendCustomEvent(GAME_START_EVENT_NAME, parameters);
        // Besides the custom event, the SDK's own start-game call receives the endless level
        // index.
        GameManager.Instance.projectSDK.SendStartGameEvent(GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex);
    }

    //called when a level its finished
    public void OnLevelFinish()
    {
        LevelInfo levelInfo = GameManager.Instance.levelController.currentLevel;

        if (levelInfo == null)
        {
            Debug.Log("[AnalyticsController] The current level is null, not sending event!");
            return;
        }
        ModInformation modInfo = GameManager.Instance.userData.savedData.GetOrCreateModInfo(levelInfo.playerType, levelInfo.world);

        //set parameters of the event
        Dictionary<string, object> parameters = new Dictionary<string, object>()
        {
            {LEVEL_PARAMETER_NAME , levelInfo.level },                                                                              //The level name
            {LEVEL_INDEX_PARAMETER_NAME , GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex }                        //The level index
        };

        //send the event
        GameManager.Instance.projectSDK.SendCustomEvent(LEVEL_FINISH_EVENT_NAME, parameters);

        // Only level indices listed in the design settings get an extra event, named by prefixing
        // the index with Lvl: index 5 gives the event name Lvl5, carrying the cohort name.
        if (DesignData.Instance.Settings.customEventsLVLS.Contains(GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex))
        {
            parameters = new Dictionary<string, object>() { { COHORT_PARAMETER_NAME, GameManager.Instance.userData.savedData.CohortName } };
            GameManager.Instance.projectSDK.SendCustomEvent("Lvl" + GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex, parameters);
        }

        // The SDK's end-game call gets both the level index and the saved CurrentScore, and is
        // sent for every finished level, listed or not.
        GameManager.Instance.projectSDK.SendEndGameEvent(GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex, GameManager.Instance.userData.savedData.CurrentScore);
    }
}
