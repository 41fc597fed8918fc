/*
 * Refreshes the main mode's level items each time the page shows: after hiding the banner, each
 * standard and extreme item gets its locked state, number and finished flag from the saved main
 * mode info.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The main mode's level selector (page 2): its standard and extreme levels, locked, unlocked or finished.
/// </summary>
public class LevelSelectorPage : AbstractMenuPage
{
    #region INSPECTOR

    [SerializeField] private List<LevelSelectorStandard> levels;
    [SerializeField] private List<LevelSelectorExtreme> extremeLevels;

    #endregion // INSPECTOR

    public override void Show()
    {
        base.Show();

        GameManager.Instance.projectSDK.HideBanner();
        SetupData();
    }

    public void SetupData()
    {
        ModInformation info = GameManager.Instance.userData.savedData.GetMainModeInfo();

        int count = 1;
        foreach (LevelSelectorStandard level in levels)
        {
            // An item is locked when its number is past the unlocked level: with
            // CurrentUnlockedLevel 2, items 1 and 2 open and items 3 and 4 stay locked.
            level.Init(info.CurrentUnlockedLevel < count, count, info.GetNormalLevelInformation(count).Finished);
            count++;
        }

        // Extreme items count from 1 again and check the extreme unlock level instead.
        count = 1;
        foreach (LevelSelectorExtreme level in extremeLevels)
        {
            level.Init(info.CurrentExtremeUnlockedLevel < count, count, info.GetExtremeLevelInformation(count).Finished);
            count++;
        }
    }

    public void OnHomePage() // CALLED BY UI
    {
        ActionsController.Instance.SendPlayButtonSound();

        UIManager.Instance.BackPage();
    }
}
