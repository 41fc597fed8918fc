/*
 * Builds the level list for a single mode from the LevelParameters stored in the current session.
 * Show rebuilds the list only when that session object differs from the one used last time, and
 * sends the player back to the main page when it is missing. Init first destroys the previous
 * entries, then creates one prefab per normal level and one per extreme level, each numbered from
 * 1. Each new entry is handed to the entry before it through SetLockLevel, so all the entries form
 * a single chain that runs from the normal levels into the extreme levels.
 */
using System.Collections.Generic;

using UnityEngine;

public class ModLevelSelectorPage : AbstractMenuPage
{
    #region INSPECTOR

    [SerializeField] private LevelSelectorMode uiLevelPrefab;
    [SerializeField] private RectTransform levelsContainer;

    [SerializeField] private RectTransform extremeLevelsContainer;
    [SerializeField] private GameObject extremeLevelText;

    #endregion // INSPECTOR

    private LevelParameters currentLevel;
    /// <summary>
    /// Every entry created by Init, in creation order; Clear destroys them all, and Init relies on
    /// the last item to link the chain.
    /// </summary>
    private List<LevelSelectorMode> instantiatedObject = new List<LevelSelectorMode>();

    /// <summary>
    /// An entry is locked when its 1-based number exceeds the unlocked count. Example: with
    /// CurrentUnlockedLevel 3, levels 1 to 3 are open and level 4 is locked.
    /// </summary>
    private void Init(string[] _levels, string[] _extremeLevels, ModInformation _info, PlayerType _playerType, World _world, LavaSettings _lava)
    {
        Clear();
        int count = 1;
        foreach (string level in _levels)
        {
            LevelSelectorMode lvl = Instantiate(uiLevelPrefab);
            lvl.transform.SetParent(levelsContainer, false);
            bool locked = _info.CurrentUnlockedLevel < count;
            lvl.Init(locked, _info.GetNormalLevelInformation(count).Finished, count, level, _playerType, _info.worldType, false, _lava);

            // Because the list is shared, the last normal entry is also linked to the first
            // extreme entry.
            if (instantiatedObject.Count > 0)
                instantiatedObject[instantiatedObject.Count - 1].SetLockLevel(lvl);

            instantiatedObject.Add(lvl);
            count++;
        }
        
        // Extreme levels are numbered from 1 again and checked against the separate extreme unlock
        // count.
        count = 1;
        foreach (string level in _extremeLevels)
        {
            LevelSelectorMode lvl = Instantiate(uiLevelPrefab);
            lvl.transform.SetParent(extremeLevelsContainer, false);
            bool locked = _info.CurrentExtremeUnlockedLevel < count;
            lvl.Init(locked, _info.GetExtremeLevelInformation(count).Finished, count, level, _playerType, _info.worldType, true, _lava);

            if (instantiatedObject.Count > 0)
                instantiatedObject[instantiatedObject.Count - 1].SetLockLevel(lvl);

            instantiatedObject.Add(lvl);
            count++;
        }
    }

    private void Clear()
    {
        foreach (LevelSelectorMode lvl in instantiatedObject)
        {
            Destroy(lvl.gameObject);
        }

        instantiatedObject.Clear();
    }

    public override void Show()
    {
        base.Show();

        GameManager.Instance.projectSDK.HideBanner();
        // Scrolls the normal list back to the top every time the page is shown.
        levelsContainer.anchoredPosition = new Vector2(levelsContainer.anchoredPosition.x, 0);

        //This grabs level from the main menu... ok
        if (GameManager.Instance.userData.currentSession.currentPageLevel != null)
        {
            // This is a reference comparison: showing the same LevelParameters object again keeps
            // the existing entries and their state.
            if (currentLevel != GameManager.Instance.userData.currentSession.currentPageLevel)
            {
                currentLevel = GameManager.Instance.userData.currentSession.currentPageLevel;
                Init(currentLevel.levels, currentLevel.extremeLevels, currentLevel.levelInfo, currentLevel.playerType, currentLevel.world, currentLevel.lava);
            }
        }
        else
        {
            //in case this information does not exist in this point, yup, this is an error.. let's just re-root the player to the main page
            UIManager.Instance.ChangePage((int)MenuPages.MainPage);
        }
    }

    public void OnHomePage() // CALLED BY UI
    {
        ActionsController.Instance.SendPlayButtonSound();

        UIManager.Instance.BackPage();
    }
}

/// <summary>
/// Bundles everything the mode level page needs to build its list; an instance is read from the
/// current session when the page is shown.
/// </summary>
public class LevelParameters
{
    public string[] levels;
    public string[] extremeLevels;
    public ModInformation levelInfo;
    public PlayerType playerType;
    public World world;
    public LavaSettings lava;

    public LevelParameters(string[] _levels, string[] _extremeLevels, ModInformation _levelInfo, PlayerType _playerType, World _world, LavaSettings _lava = null)
    {
        levels = _levels;
        extremeLevels = _extremeLevels;
        levelInfo = _levelInfo;
        playerType = _playerType;
        world = _world;
        // A missing lava setting becomes new LavaSettings(false), so the page never receives null
        // lava.
        lava = (_lava == null) ? new LavaSettings(false) : _lava;
    }
}
