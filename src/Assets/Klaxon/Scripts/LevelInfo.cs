/*
 * Holds one level's description together with its outcome callbacks. LevelController builds it
 * through the constructor, sets finishTarget afterwards, and calls OnFinish or OnLose; each
 * wrapper does nothing when its delegate is null.
 */
using System;
public class LevelInfo
{
    public bool isendless;
    public string level;
    public LevelSetting levelSetting;

    public bool isMode;
    public World world;
    public PlayerType playerType;
    public Action onFinishLevel;
    public Action onContinueLevel;
    public Action onUnlockAction;
    public Action<int> onLoseLevel;
    public int skinID;

    public bool finished;

    public int levelIndex;
    /// <summary>
    /// Not set by the constructor; LevelController fills it from the loader's layersCount after
    /// loading.
    /// </summary>
    public float finishTarget;
    public bool isExtreme;
    public string modName;

    public LavaSettings lava;

    public float levelDuration;
    public int finishLayer;
    
    public bool isLastLevel;

    public LevelInfo(string _modName, World _worldType, PlayerType _playerType, string _level, bool _endless, 
        bool _isExtreme, bool _isMode, int _levelIndex, LevelSetting _levelSetting,
        LavaSettings _lava, int _finishLayer, float _levelDuration, 
        int _skinID = -1, Action _onFinishLevel = null, Action<int> _onLoseLevel = null, Action _onContinue = null, Action _onUnlock = null)
    {
        modName = _modName;
        playerType = _playerType;
        world = _worldType;
        isendless = _endless;
        isMode = _isMode;
        level = _level;
        // onFinishLevel and onLoseLevel start out null, so += stores the argument; a null argument
        // leaves them null, and later += calls can add more handlers.
        onFinishLevel += _onFinishLevel;
        onLoseLevel += _onLoseLevel;
        onContinueLevel = _onContinue;
        finished = false;
        isExtreme = _isExtreme;
        levelIndex = _levelIndex;
        onUnlockAction = _onUnlock;

        lava = _lava;

        skinID = _skinID;
        levelSetting = _levelSetting;

        finishLayer = _finishLayer;

        levelDuration = _levelDuration;
    }

    public void OnContinue()
    {
        if(onContinueLevel != null)
        {
            onContinueLevel();
        }
    }

    public void OnFinish()
    {
        if(onFinishLevel != null)
        {
            onFinishLevel();
        }
    }

    public void OnLose(int _score)
    {
        if(onLoseLevel != null)
        {
            onLoseLevel(_score);
        }
    }

    public void OnUnlock()
    {
        if(onUnlockAction != null)
        {
            onUnlockAction();
        }
    }
}
