/*
 * Chooses, builds and starts the main-mode levels and reacts to how they end. Init loads the
 * stored random endless level and difficulty data. LoadDefault then builds a LevelInfo, either
 * from the main endless ranges (SetMainEndless) or from a list of stages (SetMainStageEndless),
 * gives it finish and lose callbacks, and hands it to the level loader. Those callbacks route back
 * into this class, which advances stages, posts best scores and keeps the loss counters that later
 * swap in easier levels. A level generated past the configured ranges is kept in PlayerPrefs
 * through SavedLevelProgression and reused until a finish replaces it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class LevelController : MonoBehaviour
{
    /// <summary>
    /// Random endless level kept across sessions; GetMainEndless replays it while the progression
    /// index is past every configured range, and GenerateRandomEndless overwrites it.
    /// </summary>
    private LevelController.SavedLevelProgression savedLevel;
    private DificultyController difficultyController;

    [HideInInspector]
    public bool isPlayingRandomEndlessLevels;
    [HideInInspector]
    public int consecutiveGamesLost;
    [HideInInspector]
    public int currentEPGameLost;
    [HideInInspector]
    public bool isPlayingEasyRP;
    [HideInInspector]
    public int currentStageIndex;
    [HideInInspector]
    public LevelInfo currentLevel;
    [HideInInspector]
    public LevelInfo mainEndlessLevel;

    private const string SAVED_DATA_PREFIX = "PROGRESSION-";
    private const string SAVED_LEVEL_KEY = "PROGRESSION-Saved_Level";
    private const string SAVED_ENVIRONMENT_KEY = "PROGRESSION-Saved_Environment";
    private const string FINISH_LAYER_KEY = "PROGRESSION-Finish_Layer";
    private const string LEVEL_DURATION_KEY = "PROGRESSION-Level_Duration";
    private const string SHAPE_NAME_KEY = "PROGRESSION-Shape_Name";
    private const string SCALE_SETTING_KEY = "PROGRESSION-Scale_Setting";
    private const string POSITION_SETTING_KEY = "PROGRESSION-Position_Setting";
    private const string COLOR_SETTING_KEY = "PROGRESSION-Color_Setting";
    private const string ROTATION_SETTING_KEY = "PROGRESSION-Rotation_Setting";
    private const string INNER_CAP_KEY = "PROGRESSION-Inner_Cap_Setting";

    /// <summary>
    /// Number of stages in the list picked by the latest SetMainStageEndless call.
    /// </summary>
    public int stagesCount { get; private set; }
    /// <summary>
    /// Index into randomStageEndlessLevels for the random stage list in play, or -1 when none is
    /// chosen; it is reset to -1 after the last stage so the next run picks again.
    /// </summary>
    public int stageREndlessIndex { get; private set; } = -1;

    /*******************************/
    /********* Core Methods ********/
    /*******************************/
    #region Core Methods
    public void Init()
    {
        // Reads the stored random endless level from PlayerPrefs, creating its keys on first run,
        // before any level is built from it.
        savedLevel = new LevelController.SavedLevelProgression();
        savedLevel.Load();

        difficultyController = new DificultyController();
        difficultyController.Load();
    }

    public void OnLevelFinish()
    {
        // Counters are reset only when a level is active, but in the endless game the stored
        // random level is still regenerated below.
        if (currentLevel != null)
        {
            GameManager.Instance.levelLoader.AddExplosionForce();

            currentLevel.OnFinish();
            consecutiveGamesLost = 0;
            currentEPGameLost = 0;
            GameManager.Instance.userData.currentSession.numberOfDeathEP = 0;
            GameManager.Instance.userData.currentSession.playEasyPickup = false;
        }

        // In the endless game the stored random level is replaced on every finish, so the next
        // level past the configured ranges is new; losses keep the same stored level.
        if (!DesignData.Instance.Settings.IsStageGame)
            GenerateRandomEndless();
    }

    /// <summary>
    /// Only for Stage Game !!!
    /// </summary>
    public void OnStageFinish()
    {
        // Same resets as OnLevelFinish, without the explosion and without replacing the stored
        // random level.
        if (currentLevel != null)
        {
            currentLevel.OnFinish();
            consecutiveGamesLost = 0;
            currentEPGameLost = 0;
            GameManager.Instance.userData.currentSession.numberOfDeathEP = 0;
            GameManager.Instance.userData.currentSession.playEasyPickup = false;
        }
    }

    public void OnLose(int _score)
    {
        if (currentLevel != null)
        {
            currentLevel.OnLose(_score);
            // Every loss counts toward easyRestartDieCount; numberOfDeathEP grows only while the
            // session's easy pickup flag is set.
            consecutiveGamesLost++;
            if (GameManager.Instance.userData.currentSession.playEasyPickup)
                GameManager.Instance.userData.currentSession.numberOfDeathEP++;

            // The two checks exclude each other: the pickup check runs only when the easy restart
            // check fails. Losses on normal levels never raise currentEPGameLost.
            if (DesignData.Instance.Settings.repeatEasy && currentLevel.level == DesignData.Instance.Settings.randomLevels.easyRestartLVL)
                currentEPGameLost++;
            else if (DesignData.Instance.Settings.repeatPickup && currentLevel.level == DesignData.Instance.Settings.randomLevels.easyPickupLVL)
                currentEPGameLost++;
        }
    }
    #endregion

    /// <summary>
    /// Load Default Mod's Level when pressing the play button from the main menu page
    /// </summary>
    #region Load Default Level Methods
    public void LoadDefault()
    {
        // The endless game builds one level from the saved progression index; the stage game
        // always restarts at the first stage of the current list.
        if(!DesignData.Instance.Settings.IsStageGame)
        {
            SetMainEndless();
        }
        else
        {
            currentStageIndex = 0;
            SetMainStageEndless();
        }
    }

    /// <summary>
    /// Pure Endless
    /// Finish At Random Layer (-1 when none)
    /// </summary>
    public void LoadPureEndless()
    {
        // Builds an endless LevelInfo from pureEndlessLevel with no finish callback, so only a
        // loss ends it, reported to OnPureEndlessLevelLost.
        ModInformation _modInfo = GameManager.Instance.userData.savedData.GetMainModeInfo();

        EnvironmentSkin _skin = null;
        LevelStruct _endless = new LevelStruct(DesignData.Instance.Settings.pureEndlessLevel);

        // If the level's environment has no skin, the name goes to the cohort settings for a
        // random environment; if that also yields none, the current skin stays.
        _skin = DesignData.Instance.EnvironmentSkinSettings.GetSkin(_endless.environmentName);
        if (_skin == null)
        {
            _skin = DesignData.Instance.EnvironmentSkinSettings.GetSkin(DesignData.Instance.CohortSettings.GetRandomEnvironemnt(_endless.environmentName)); //get random environment for the given cohort
        }

        if (_skin != null)
        {
            DesignData.Instance.Settings.environmentSkin = _skin;
            ActionsController.Instance.SendOnChangeEnvironmentSkin(_skin);
        }

        GameObject _tube = null;

        // innerCapIndex must be positive and inside the loader's Layers list; 0, -1 or a larger
        // value leaves no tube.
        if (_endless.innerCapIndex > 0 && GameManager.Instance.levelLoader.Layers.Count > _endless.innerCapIndex)
        {
            _tube = GameManager.Instance.levelLoader.Layers[_endless.innerCapIndex].gameObject;
        }

        List<int> _finishLayers = _endless.FinishLayers;
        LevelSetting _levelSetting = new LevelSetting(_endless.shapeName, _endless.scaleSetting, _endless.positionSetting, _endless.colorSetting, _endless.rotationSetting, _tube);

        // The finish layer is a random entry of FinishLayers, or -1 when that list is null or
        // empty; a duration of 0 or less becomes -1.
        LevelInfo _level = new LevelInfo(_modInfo.modName, World.GoingDown,
            PlayerType.Default,
            _endless.level, true, false, false, 0, _levelSetting,
            new LavaSettings(false),
            (_finishLayers != null && _finishLayers.Count > 0) ? _finishLayers[UnityEngine.Random.Range(0, _finishLayers.Count)] : -1,
            _endless.levelDuration > 0 ? _endless.levelDuration : -1,
            GameManager.Instance.userData.savedData.CurrentCharacter,
            null,
            (_score) =>
            {
                OnPureEndlessLevelLost(_score);
            },
            null);

        GameManager.Instance.levelController.currentLevel = _level;
        ActionsController.Instance.SendOnStartGame(_level, false);

        GameManager.Instance.levelLoader.LoadLevel(_level.level, World.GoingDown, _levelSetting, null);
        // finishTarget is read after LoadLevel so that layersCount reflects the level just loaded.
        _level.finishTarget = GameManager.Instance.levelLoader.layersCount;

        UIManager.Instance.ChangePage((int)UIPage.MainMenu);
    }

    private void OnPureEndlessLevelLost(int _score)
    {
        ModInformation _modInfo = GameManager.Instance.userData.savedData.GetMainModeInfo();

        // Only a strictly higher score updates the stored endless score and the leaderboard; an
        // equal or lower score just shows the lose page.
        if (_score > _modInfo.CurrentEndlessScore)
        {
            UIManager.Instance.ChangePage((int)UIPage.GameLose);
            _modInfo.CurrentEndlessScore = _score;
            GameManager.Instance.projectSDK.PostToLeaderboard(DesignData.Instance.Settings.mainEndlessLdb, _score);

            ActionsController.Instance.SendOnBestScore();

            // StarsNb never returns fewer than the saved stars, so the popup appears only when the
            // count rises.
            int _starsCount = StarsNb(_score);
            
            if(_starsCount != _modInfo.CurrentStars)
            {
                _modInfo.CurrentStars = _starsCount;

                GameManager.Instance.ShowEndlessNextStarPopup();
            }

            return;
        }

        UIManager.Instance.ChangePage((int)UIPage.GameLose);
    }

    private int StarsNb(int _score)
    {
        int _starsCount = 0;
        // Thresholds are half-open: with first, second and third stars at 100, 200 and 300, a
        // score of 250 gives 2, 300 gives 3 and 99 gives 0.
        if (_score >= DesignData.Instance.Settings.endlessFirstStar && _score < DesignData.Instance.Settings.endlessSecondStar)
            _starsCount = 1;
        else if(_score >= DesignData.Instance.Settings.endlessSecondStar && _score < DesignData.Instance.Settings.endlessThirdStar)
            _starsCount = 2;
        else if(_score >= DesignData.Instance.Settings.endlessThirdStar)
            _starsCount = 3;


        int _savedStarsCount = GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentStars;

        // Returns the larger of the score's stars and the saved stars, e.g. 1 computed against 2
        // saved returns 2.
        return _starsCount >= _savedStarsCount ? _starsCount : _savedStarsCount;
    }
    /// <summary>
    /// Only for Stage Game Mode!
    /// </summary>
    public void SetMainStageEndless()
    {
        EnvironmentSkin _skin = null;
        // _lvls is the stage list for the saved progression index; currentStageIndex must be below
        // its count.
        List<LevelStruct> _lvls = GetMainStageEndless(GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex);
        stagesCount = _lvls.Count;
        LevelStruct _endless = new LevelStruct(_lvls[currentStageIndex]);

        _skin = DesignData.Instance.EnvironmentSkinSettings.GetSkin(_endless.environmentName);
        if (_skin == null)
        {
            _skin = DesignData.Instance.EnvironmentSkinSettings.GetSkin(DesignData.Instance.CohortSettings.GetRandomEnvironemnt(_endless.environmentName)); //get random environment for the given cohort
        }

        if (_skin != null)
        {
            DesignData.Instance.Settings.environmentSkin = _skin;
            ActionsController.Instance.SendOnChangeEnvironmentSkin(_skin);
        }

        List<int> _finishLayers = _endless.FinishLayers;
        GameObject _tube = null;

        if (_endless.innerCapIndex > 0 && GameManager.Instance.levelLoader.Layers.Count > _endless.innerCapIndex)
        {
            _tube = GameManager.Instance.levelLoader.Layers[_endless.innerCapIndex].gameObject;
        }

        LevelSetting _levelSetting = new LevelSetting(_endless.shapeName, _endless.scaleSetting, _endless.positionSetting, _endless.colorSetting, _endless.rotationSetting, _tube);

        mainEndlessLevel = new LevelInfo(GameSettings.MAIN_MODLEVEL_SAVE_NAME, DesignData.Instance.Settings.mainEndlessWorld,
            DesignData.Instance.Settings.mainEndlessPlayerType,
            _endless.level, false, false, false, 0, null,
            new LavaSettings(false),
            (_finishLayers != null && _finishLayers.Count > 0) ? _finishLayers[UnityEngine.Random.Range(0, _finishLayers.Count)] : -1,
            _endless.levelDuration > 0 ? _endless.levelDuration : -1,
            GameManager.Instance.userData.savedData.CurrentCharacter,
            () =>
            {
                // Each finished stage advances the index; reaching the count ends the run,
                // otherwise the next stage loads after levelWinDelay.
                currentStageIndex++;
                Debug.LogError("CURRENT STAGE iNDEX: " + currentStageIndex);
                if (currentStageIndex == _lvls.Count)
                {
                    // With the last stage done, the random list choice and the loader's saved
                    // indexes are cleared so the next run selects its list anew.
                    ActionsController.Instance.SendOnFinishCameraAnim(DesignData.Instance.Settings.LvlCameraZoom);
                    ActionsController.Instance.SendOnFinishLevel();
                    isPlayingEasyRP = false;
                    stageREndlessIndex = -1;
                    GameManager.Instance.levelLoader.ClearSavedIndexes();
                    UIManager.Instance.ChangePage((int)UIPage.StageFinish);

                }
                else if (currentStageIndex < _lvls.Count)
                {
                    isPlayingEasyRP = false;
                    // Invoke finds the method by its name string, so renaming ChangeStage breaks
                    // stage advancement without a compile error.
                    Invoke("ChangeStage", DesignData.Instance.Settings.levelWinDelay);
                }
            },
            (_score)=> 
            {
                OnLoseMainEndless(_score);
            },
            null);

        currentLevel = mainEndlessLevel;
        // The loader receives the whole stage list together with the current stage index and the
        // count.
        GameManager.Instance.levelLoader.LoadLevel(_lvls, DesignData.Instance.Settings.mainEndlessWorld, currentStageIndex, _lvls.Count);
        mainEndlessLevel.finishTarget = GameManager.Instance.levelLoader.layersCount;
    }

    void ChangeStage()
    {
        // Starts the loader's rotation for the new stage, then rebuilds the level from
        // currentStageIndex, which the finish callback has already advanced.
        GameManager.Instance.levelLoader.StartRotationAnim(currentStageIndex);
        SetMainStageEndless();
    }

    private void SetMainEndless()
    {
        EnvironmentSkin _skin = null;
        // The level comes from the range that contains the saved progression index, or is the
        // stored random level when the index is past all ranges.
        LevelStruct _endless = new LevelStruct(GetMainEndless(GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex));
        _skin = DesignData.Instance.EnvironmentSkinSettings.GetSkin(_endless.environmentName);
        if (_skin == null)
        {
            _skin = DesignData.Instance.EnvironmentSkinSettings.GetSkin(DesignData.Instance.CohortSettings.GetRandomEnvironemnt(_endless.environmentName)); //get random environment for the given cohort
        }

        if (_skin != null)
        {
            DesignData.Instance.Settings.environmentSkin = _skin;
            ActionsController.Instance.SendOnChangeEnvironmentSkin(_skin);
        }

        // Easy pickup comes first: while the session flag is set, the easy pickup level is played
        // with no duration until numberOfDeathEP reaches repeatPickupTimes, or without limit when
        // repeatPickup is off; reaching the limit clears the flag and plays the normal level.
        if (GameManager.Instance.userData.currentSession.playEasyPickup)
        {
            if (!DesignData.Instance.Settings.repeatPickup || 
                GameManager.Instance.userData.currentSession.numberOfDeathEP < DesignData.Instance.Settings.repeatPickupTimes)
            {
                isPlayingEasyRP = true;
                _endless.level = DesignData.Instance.Settings.randomLevels.easyPickupLVL;
                _endless.levelDuration = 0;
            }
            else if (GameManager.Instance.userData.currentSession.numberOfDeathEP >= DesignData.Instance.Settings.repeatPickupTimes)
                GameManager.Instance.userData.currentSession.playEasyPickup = false;
        }
        else if (GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex >= DesignData.Instance.Settings.easyAndPickupThresholdLVL &&
                    consecutiveGamesLost >= DesignData.Instance.Settings.easyRestartDieCount)
        {
            // Applies only from index easyAndPickupThresholdLVL on. With easyRestartDieCount 3 and
            // repeatEasyTimes 2, three losses give the easy level; two losses on it bring
            // currentEPGameLost to 2, so the next load resets both counters and plays the normal
            // level. Without repeatEasy the easy level repeats until a finish.
            if (!DesignData.Instance.Settings.repeatEasy)
            {
                isPlayingEasyRP = true;
                _endless.level = DesignData.Instance.Settings.randomLevels.easyRestartLVL;
                _endless.levelDuration = 0;
            }
            else if (currentEPGameLost < DesignData.Instance.Settings.repeatEasyTimes)
            {
                isPlayingEasyRP = true;
                _endless.level = DesignData.Instance.Settings.randomLevels.easyRestartLVL;
                _endless.levelDuration = 0;
            }
            else
            {
                consecutiveGamesLost = 0;
                currentEPGameLost = 0;
            }
        }

        List<int> _finishLayers = _endless.FinishLayers;
        CohortBase _cohort = DesignData.Instance.CohortSettings.GetCohort(GameManager.Instance.userData.savedData.CohortName);
        GameObject _tube = null;
        if (_endless.innerCapIndex > 0 && GameManager.Instance.levelLoader.Layers.Count > _endless.innerCapIndex)
        {
            _tube = GameManager.Instance.levelLoader.Layers[_endless.innerCapIndex].gameObject;
        }

        LevelSetting _levelSetting = new LevelSetting(_endless.shapeName, _endless.scaleSetting, _endless.positionSetting, _endless.colorSetting, _endless.rotationSetting, _tube);
        // Finishing a main endless level goes straight to the StageFinish page; the progression
        // index is not changed here.
        mainEndlessLevel = new LevelInfo(GameSettings.MAIN_MODLEVEL_SAVE_NAME, DesignData.Instance.Settings.mainEndlessWorld,
            DesignData.Instance.Settings.mainEndlessPlayerType,
            _endless.level, false, false, false, 0, _levelSetting,
            new LavaSettings(false),
            (_finishLayers != null && _finishLayers.Count > 0) ? _finishLayers[UnityEngine.Random.Range(0, _finishLayers.Count)] : -1,
            _endless.levelDuration > 0 ? _endless.levelDuration : -1,
            GameManager.Instance.userData.savedData.CurrentCharacter,
            () =>
            {
                isPlayingEasyRP = false;
                GameManager.Instance.levelLoader.ClearSavedIndexes();
                UIManager.Instance.ChangePage((int)UIPage.StageFinish);
            },
            (_score) =>
            {
                OnLoseMainEndless(_score);
            },
            null);

        currentLevel = mainEndlessLevel;
        // Unlike the stage path, this LoadLevel receives a single level name and its LevelSetting.
        GameManager.Instance.levelLoader.LoadLevel(mainEndlessLevel.level, DesignData.Instance.Settings.mainEndlessWorld, _levelSetting, null);
        mainEndlessLevel.finishTarget = GameManager.Instance.levelLoader.layersCount;
    }

    /// <summary>
    /// Only for StageMode; Stage Game
    /// </summary>
    /// <param name="_index"></param>
    /// <returns></returns>
    List<LevelStruct> GetMainStageEndless(int _index)
    {
        // The index is 1-based: index 1 returns the stages of element 0, and any index up to the
        // list count is served from the configured lists.
        if (_index <= DesignData.Instance.Settings.stageEndlessLevels.Count)
            return DesignData.Instance.Settings.stageEndlessLevels[_index - 1].stages;
        else
        {
            isPlayingRandomEndlessLevels = true;
            List<LevelStruct> lvls;

            if (DesignData.Instance.Settings.randomStageEndlessLevels.Count > 0)
            {
                // A random list index saved by the loader wins over the one held here; with
                // neither, a random list is picked and kept in stageREndlessIndex so later stages
                // use the same list.
                int _savedIndex = GameManager.Instance.levelLoader.GetSavedREndlessInxed();
                if (stageREndlessIndex == -1 && _savedIndex == -1)
                {
                    int _i = UnityEngine.Random.Range(0, DesignData.Instance.Settings.randomStageEndlessLevels.Count);
                    stageREndlessIndex = _i;
                    lvls = DesignData.Instance.Settings.randomStageEndlessLevels[_i].stages;
                }
                else
                {
                    if (_savedIndex != -1)
                        stageREndlessIndex = _savedIndex;

                    lvls = DesignData.Instance.Settings.randomStageEndlessLevels[stageREndlessIndex].stages;
                }
            }
            else
                lvls = DesignData.Instance.Settings.stageEndlessLevels[DesignData.Instance.Settings.stageEndlessLevels.Count - 1].stages;

            return lvls;
        }
    }

    LevelStruct GetMainEndless(int _index)
    {
        // Ranges include both ends: minRange 5 and maxRange 9 match indexes 5 to 9, and the first
        // matching entry wins.
        foreach (LevelStruct lvlStrct in DesignData.Instance.Settings.mainEndlessLevels)
            if (lvlStrct.minRange <= _index && _index < lvlStrct.maxRange + 1)
            {
                isPlayingRandomEndlessLevels = false;
                return lvlStrct;
            }

        //Endless Index is beyond the max range of the existing generated levels
        isPlayingRandomEndlessLevels = true;
        // GenerateRandomEndless fills savedLevel in place, so the return below reads the new
        // values.
        if (string.IsNullOrEmpty(savedLevel.Level))
        {
            //no saved level to continue from
            GenerateRandomEndless();
        }

        return new LevelStruct(savedLevel.Level, savedLevel.Environment, true, savedLevel.LevelDuration, savedLevel.FinishLayer.ToString(),
            savedLevel.ShapeName, savedLevel.ScaleSetting, savedLevel.PositionSetting, savedLevel.ColorSetting, savedLevel.RotationSetting, savedLevel.InnerCapIndex);
    }

    private void OnLoseMainEndless(int _score)
    {
        ModInformation _modInfo = GameManager.Instance.userData.savedData.GetMainModeInfo();

        // The lose page is shown on every loss; the best score and the topPlayersLdb post happen
        // only for a strictly higher score.
        UIManager.Instance.ChangePage((int)UIPage.GameLose);

        if (_modInfo.CurrentBestScore < _score)
        {
            _modInfo.CurrentBestScore = _score;
            GameManager.Instance.projectSDK.PostToLeaderboard(DesignData.Instance.Settings.topPlayersLdb, _score);

            ActionsController.Instance.SendOnBestScore();
            ActionsController.Instance.SendOnScore();
        }

        // The run score restarts at 0, and in the stage game play resumes from the first stage.
        GameManager.Instance.userData.savedData.CurrentScore = 0;

        if (DesignData.Instance.Settings.IsStageGame)
            currentStageIndex = 0;
    }

    /// <summary>
    /// Generating a random level has changes to result in an easy or harder level, so we save it now and will use that level for as long as we don't finish it.
    /// </summary>
    private void GenerateRandomEndless()
    {
        // Picks one random endless entry and one random finish layer up front and stores them, so
        // GetMainEndless replays the same level until OnLevelFinish calls this again.
        if (DesignData.Instance.Settings.randomLevels.randomEndlessLevels.Length > 0)
        {
            //get a random endless
            LevelStruct _endless = DesignData.Instance.Settings.randomLevels.randomEndlessLevels[UnityEngine.Random.Range(0, DesignData.Instance.Settings.randomLevels.randomEndlessLevels.Length)].GetLevelStruct();
            List<int> _finishLayers = _endless.FinishLayers;

            int _randomFinishLayer = (_finishLayers != null && _finishLayers.Count > 0) ? _finishLayers[UnityEngine.Random.Range(0, _finishLayers.Count)] : -1;
            string _enviromnentName = string.Empty;

            EnvironmentSkin _skin = DesignData.Instance.EnvironmentSkinSettings.GetSkin(_endless.environmentName);
            if (_skin == null)
            {
                _skin = DesignData.Instance.EnvironmentSkinSettings.GetSkin(DesignData.Instance.CohortSettings.GetRandomEnvironemnt(_endless.environmentName)); //get random environment for the given cohort
            }

            // The stored environment is the resolved skin's name, or an empty string when no skin
            // was found.
            if (_skin != null)
                _enviromnentName = _skin.environmentName;
            //save this endless level until we actualy play it
            savedLevel.Save(_endless.level, _enviromnentName, _randomFinishLayer, _endless.levelDuration, 
                _endless.shapeName, _endless.scaleSetting, _endless.positionSetting, _endless.colorSetting, _endless.rotationSetting, _endless.innerCapIndex);
        }
        else
        {
            Debug.LogError("[GameManager] We have don't have endless levels, please fill in at least one level (TeldaTor->DesignData->Cohort->EndlessLevels list)!");
        }
    }
    #endregion

    #region Saved Level Progression
    /// <summary>
    /// A value type held in the savedLevel field; calls on that field change it in place, while a
    /// copy would not see later saves.
    /// </summary>
    public struct SavedLevelProgression
    {
        public string Level { get; private set; }
        public string Environment { get; private set; }
        public int FinishLayer { get; private set; }
        public float LevelDuration { get; private set; }
        public string ShapeName { get; private set; }
        public string ScaleSetting { get; private set; }
        public string PositionSetting { get; private set; }
        public string ColorSetting { get; private set; }
        public string RotationSetting { get; private set; }
        public int InnerCapIndex { get; private set; }

        /// <summary>
        /// Sets every property, then writes all ten values to PlayerPrefs at once.
        /// </summary>
        public void Save(string _level, string _environemnt, int _finishLayer, float _levelDuration, string _shapeName, 
            string _scaleSetting, string _positionSetting, string _colorSetting, string _rotationSetting, int _innerCapIndex)
        {
            Level = _level;
            Environment = _environemnt;
            FinishLayer = _finishLayer;
            LevelDuration = _levelDuration;
            
            ShapeName = _shapeName;
            ScaleSetting = _scaleSetting;
            PositionSetting = _positionSetting;
            ColorSetting = _colorSetting;
            RotationSetting = _rotationSetting;
            InnerCapIndex = _innerCapIndex;

            Save();
        }

        private void Save()
        {
            PlayerPrefs.SetString(SAVED_LEVEL_KEY, Level);
            PlayerPrefs.SetString(SAVED_ENVIRONMENT_KEY, Environment);
            PlayerPrefs.SetInt(FINISH_LAYER_KEY, FinishLayer);
            PlayerPrefs.SetFloat(LEVEL_DURATION_KEY, LevelDuration);
            PlayerPrefs.SetString(SHAPE_NAME_KEY, ShapeName);
            PlayerPrefs.SetString(SCALE_SETTING_KEY, ScaleSetting);
            PlayerPrefs.SetString(POSITION_SETTING_KEY, PositionSetting);
            PlayerPrefs.SetString(COLOR_SETTING_KEY, ColorSetting);
            PlayerPrefs.SetString(ROTATION_SETTING_KEY, RotationSetting);
            PlayerPrefs.SetInt(INNER_CAP_KEY, InnerCapIndex);
        }

        /// <summary>
        /// Reads only when both the level and environment keys exist; otherwise it writes the
        /// current values so the keys exist from then on.
        /// </summary>
        public void Load()
        {
            if (PlayerPrefs.HasKey(SAVED_LEVEL_KEY) && PlayerPrefs.HasKey(SAVED_ENVIRONMENT_KEY))
            {
                Level = PlayerPrefs.GetString(SAVED_LEVEL_KEY);
                Environment = PlayerPrefs.GetString(SAVED_ENVIRONMENT_KEY);
                // Missing secondary keys get defaults: -1 for finish layer, duration and inner
                // cap, and empty text for the setting strings.
                FinishLayer = GetSafeInt(FINISH_LAYER_KEY, -1);
                LevelDuration = GetSafeFloat(LEVEL_DURATION_KEY, -1f);
                ShapeName = GetSafeString(SHAPE_NAME_KEY, string.Empty);
                ScaleSetting = GetSafeString(SCALE_SETTING_KEY, string.Empty);
                PositionSetting = GetSafeString(POSITION_SETTING_KEY, string.Empty);
                ColorSetting = GetSafeString(COLOR_SETTING_KEY, string.Empty);
                RotationSetting = GetSafeString(ROTATION_SETTING_KEY, string.Empty);
                InnerCapIndex = GetSafeInt(INNER_CAP_KEY, -1);
            }
            else
            {
                Save();
            }
        }

        /// <summary>
        /// Writes the default when the key is absent and then reads it back, so the default becomes
        /// stored; GetSafeInt and GetSafeFloat do the same.
        /// </summary>
        public string GetSafeString(string _key, string _defaultValue)
        {
            if (!PlayerPrefs.HasKey(_key))
                PlayerPrefs.SetString(_key, _defaultValue);

            return PlayerPrefs.GetString(_key);
        }

        public int GetSafeInt(string _key, int _defaultValue)
        {
            if (!PlayerPrefs.HasKey(_key))
                PlayerPrefs.SetInt(_key, _defaultValue);

            return PlayerPrefs.GetInt(_key);
        }

        public float GetSafeFloat(string _key, float _defaultValue)
        {
            if (!PlayerPrefs.HasKey(_key))
                PlayerPrefs.SetFloat(_key, _defaultValue);

            return PlayerPrefs.GetFloat(_key);
        }
    }
    #endregion
}
