/*
 * Checks progress that outlives a run or a reboot: level selector done and unlock marks, video
 * unlocks, a mode's best score and stars, store purchase and selection of skins, achievements, the
 * defaults written to prefs, and reading level settings under another locale. Every test boots the
 * scene. Tests whose result must survive a second boot pass this instance's own temp prefs path,
 * and Dispose deletes that file afterwards. Lose brings a run to a loss with a chosen score by
 * writing the session and sending the death event, without playing through any layers.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class ProgressTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets a fresh Guid path. The file
    /// exists only once a boot has written it; File.Delete does not throw when it is absent.
    /// </summary>
    private readonly string prefs = Path.Combine(Path.GetTempPath(), "progress-" + Guid.NewGuid() + ".json");

    private static SavedData Saved => GameManager.Instance.userData.savedData;

    public void Dispose()
    {
        File.Delete(prefs);
    }

    /// <summary>
    /// Loading the scene again from the same path is how these tests restart the app. The null
    /// default is for tests that check nothing after a reboot.
    /// </summary>
    private static void Boot(string _prefs = null)
    {
        Scene.Load(_prefs);
        Engine.Frame();
    }

    /// <summary>Starts a run (main level, pure endless or the mode's endless) and loses it with the given score.</summary>
    private static void Lose(string _run, int _score)
    {
        // A mode run starts from the game-modes page's play button; the other runs start from the
        // main page.
        UIManager.Instance.ChangePage(_run == "mode" ? (int)MenuPages.GamemodsPage : (int)MenuPages.MainPage);
        Commands.Run("wait 0.02");
        if (_run == "endless")
            GameManager.Instance.levelController.LoadPureEndless();
        else if (_run == "mode")
            Commands.Run("click ModData.OnPlayEndlessMode");
        else
            Commands.Run("tap");
        // The scores are written straight into the session instead of being earned by shots. Only
        // the "continue" run gets hits (10); the achievement test then accepts that run's continue
        // popup.
        GameManager.Instance.userData.currentSession.currentScore = _score;
        GameManager.Instance.userData.currentSession.currentEndlessScore = _score;
        GameManager.Instance.userData.currentSession.nrOfhitsThisGame = _run == "continue" ? 10 : 0;
        // The death event ends the run as a fatal hit would; the 1 s wait lets it reach the
        // game-over page, as the selector loss test shows.
        ActionsController.Instance.SendPlayerDeath(0);
        Commands.Run("wait 1");
    }

    private static int Count(string _text, string _part)
    {
        // Split on the whole substring gives one more piece than there are matches: "a/b/c" split
        // on "/" gives 3 pieces, so the count is 2.
        return _text.Split(_part).Length - 1;
    }

    [Theory]
    [InlineData("LevelSelectorStandard", "Level", "L1")]
    [InlineData("LevelSelectorExtreme", "Extreme", "R1")]
    public void FinishingALevelMarksItDoneAndUnlocksTheNextAlsoAfterARestart(string _item, string _name, string _level)
    {
        Boot(prefs);
        string _screen = Commands.Run("click MainPage.OnLevelSelectorPage");
        Assert.Contains(_name + "1/uiUnlockedGO: UNLOCKED", _screen);
        Assert.Contains(_name + "2/uiLockedGO: LOCKED", _screen);

        Assert.Contains("page: 1 InGamePage", Commands.Run("click " + _item + ".OnPlay"));
        Assert.Equal(_level, GameManager.Instance.levelLoader.currentLevel.name);
        // The finish event is sent directly instead of playing the level through.
        ActionsController.Instance.SendOnFinishLevel();
        Assert.Contains("page: 7 WinPage", Commands.Report());

        // A second boot from the same prefs: level 1 is done, and level 2 is unlocked but not
        // done.
        Boot(prefs);
        _screen = Commands.Run("click MainPage.OnLevelSelectorPage");
        Assert.Contains(_name + "1/uiLevelDoneGO: DONE", _screen);
        Assert.Contains(_name + "2/uiUnlockedGO: UNLOCKED", _screen);
        Assert.DoesNotContain(_name + "2/uiLevelDoneGO", _screen);
    }

    [Fact]
    public void OnlyTheNextLockedLevelUnlocksWithTheVideo()
    {
        Boot();
        Commands.Run("click MainPage.OnLevelSelectorPage");
        // Item #2 is level 3, two past the unlocked level 1, so its lock button opens no unlock
        // popup.
        Commands.Run("click LevelSelectorStandard#2.OnLockButton");
        Assert.Empty(UIManager.Instance.GetComponentsInChildren<UnlockLevelPopup>());

        // Item #1 is level 2, the next locked level; its popup's video button unlocks it.
        Commands.Run("click LevelSelectorStandard#1.OnLockButton");
        string _screen = Commands.Run("click UnlockLevelPopup.OnAdsOkBtn");
        Assert.Contains("Rewarded video watched", _screen);
        Assert.Contains("Level2/uiUnlockedGO: UNLOCKED", _screen);
        Assert.Contains("Level3/uiLockedGO/uiUnlockableImage: UNLOCK WITH VIDEO", _screen);
        // The unlocked level counts from 1, so 2 means level 2 is now open.
        Assert.Equal(2, Saved.GetMainModeInfo().CurrentUnlockedLevel);
    }

    [Fact]
    public void LosingALevelOfTheSelectorGoesToTheGameOverPage()
    {
        Boot();
        Commands.Run("click MainPage.OnLevelSelectorPage");
        Commands.Run("click LevelSelectorStandard.OnPlay");
        // Death is sent right after a selector level starts; within the 1 s wait the game-over
        // page appears, as it does for endless runs.
        ActionsController.Instance.SendPlayerDeath(0);
        Assert.Contains("page: 6 GameOverPage", Commands.Run("wait 1"));
    }

    [Fact]
    public void TheModeCardOpensItsLevelListAndGoesBack()
    {
        Boot();
        // Set before the mode page opens, so the card and its level list are built from index 2.
        Saved.CurrentEndlessLevelIndex = 2;
        Assert.Contains("Mode/unlockedContainer/uiLevelCurrent: 1/3", Commands.Run("click MainPage.OnModLevelPlage"));

        string _screen = Commands.Run("click ModData.OnLevelsButton");
        Assert.Contains("page: 4 ModLevelSelectorPage", _screen);
        Assert.Contains("uiUnlockedGO/uiUnlockedLevel: 1", _screen);
        Assert.Contains("uiLockedGO/uiLevel: 3", _screen);
        Assert.Contains("page: 3 GamemodsPage", Commands.Run("click ModLevelSelectorPage.OnHomePage"));
    }

    [Fact]
    public void TheModesEndlessBestScoreAndStarsAreSavedUnderTheModeOnly()
    {
        Boot(prefs);
        Lose("mode", 12);

        Boot(prefs);
        // After the reboot the mode card shows the saved best of 12 against 20; 2 stars are stored
        // for that score.
        Assert.Contains("Mode/uiEndlessMaxScore: 12/20", Commands.Run("click MainPage.OnModLevelPlage"));
        ModInformation _mode = Saved.GetOrCreateModInfo(PlayerType.Default, World.GoingDown);
        Assert.Equal(2, _mode.CurrentStars);
        // The score is stored as a JSON string under MOD_PREFIX plus the player type and world, a
        // key of that mode's own.
        Assert.Contains("\"currentBestScore\":\"12\"", PlayerPrefs.GetString(SavedData.MOD_PREFIX + "Default_GoingDown"));
        // The main mode's best stays 0, so the mode score was written only under the mode.
        Assert.Equal(0, Saved.GetMainModeInfo().CurrentBestScore);
    }

    [Fact]
    public void TheStoreListsTheSkinsAndTheSelectedOneIsTheArrowsAfterARestart()
    {
        Boot(prefs);
        // Skin 2 is unlocked first so that it can be selected below.
        GameManager.Instance.skinManager.UnlockCharacter(2);
        string _screen = Commands.Run("click MainPage.OnStoreButton");
        Assert.Equal(7, Count(_screen, "StoreChar(Clone)/"));

        // Item #1 is locked, so its button shows what the achievement needs (a best score of 10,
        // at 0 so far) instead of selecting it.
        _screen = Commands.Run("click StoreChar#1.OnCharButton");
        Assert.Contains("InformationPopup/title: Reach a best score of 10", _screen);
        Assert.Contains("InformationPopup/info: 0 / 10", _screen);
        Commands.Run("click InformationPopup.OnOkBtn");
        // Item #2 is the skin unlocked above, so this click selects it.
        Commands.Run("click StoreChar#2.OnCharButton");
        Commands.Run("click CharacterSelectPage.OnHomePage");

        Boot(prefs);
        Commands.Run("tap");
        // After the reboot the first tap starts a run, and the arrow spawned is the chosen skin's
        // prefab.
        Assert.Contains("arrow: SprinterArrow(Clone)", Commands.Run("show"));
    }

    [Theory]
    [InlineData(1, "main", 10, 1)]      // ScoreAchievement: a best score of 10
    [InlineData(2, "endless", 15, 1)]   // OneSessionScoreAchievement: 15 in one endless run
    [InlineData(3, "main", 0, 5)]       // PlayGamesAchievement: 5 games
    [InlineData(4, "mode", 10, 1)]      // ScoreOnModeAchievement: 10 in a mode's endless run
    [InlineData(5, "unlock", 0, 1)]     // UnlockCharacterAchievement: 2 arrows unlocked
    [InlineData(6, "continue", 0, 1)]   // UseContinueAchievement: one continue
    public void AnAchievementUnlocksItsSkinAtItsTargetAndShowsThePopupOnce(int _skin, string _run, int _score, int _games)
    {
        Boot();
        // Two extra arrows are unlocked for the row whose achievement counts unlocked arrows.
        if (_run == "unlock")
        {
            GameManager.Instance.skinManager.UnlockCharacter(7);
            GameManager.Instance.skinManager.UnlockCharacter(8);
        }
        // Lose runs once for each of _games; only the five-games row needs more than one run.
        for (int _i = 0; _i < _games; _i++)
            Lose(_run, _score);
        // For the continue row, the continue popup left by the loss is accepted here, which uses
        // one continue.
        if (_run == "continue")
            Commands.Run("click ContinueCheckPopup.OnOkButton");
        Assert.Contains(_skin, Saved.characters);

        // The unlock popup appears on the main page. The visit after it is closed shows none,
        // which proves it shows only once.
        UIManager.Instance.ChangePage(0);
        string _screen = Commands.Run("wait 0.5");
        Assert.Equal(1, Count(_screen, "UnlockBallPopup/title: NEW ARROW UNLOCKED"));
        Commands.Run("click UnlockBallPopup.OnOkBtn");
        // The popup's OK button also makes the new skin the current one.
        Assert.Equal(_skin, Saved.CurrentCharacter);
        UIManager.Instance.ChangePage(0);
        Assert.DoesNotContain("NEW ARROW UNLOCKED", Commands.Run("wait 0.5"));
    }

    [Fact]
    public void AchievementProgressSurvivesARestartAndFillsTheStoreButton()
    {
        Boot(prefs);
        Lose("main", 0);
        // Two lost main runs count toward the five-games achievement.
        Lose("main", 0);

        Boot(prefs);
        // Achievement 3 (five games, per the theory rows) reads 2 after the reboot, so its
        // progress was saved.
        Assert.Equal(2, GameManager.Instance.achManager.CurrentAchievementProgress(3));
        Assert.Contains("MainPage/storeAchProgress: fill 0.52", Commands.Run("show"));
    }

    [Fact]
    public void AFirstStartWritesTheDefaultsAndSavedProgressReadsBackTheSame()
    {
        Boot(prefs);
        // The first boot writes the defaults straight to PlayerPrefs: only skin 0 owned, endless
        // level 1, music on, and the main mode's level 1 unlocked.
        Assert.Equal("[0]", PlayerPrefs.GetString("characters"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentEndlessLevel"));
        Assert.Equal("True", PlayerPrefs.GetString("MusicOn"));
        Assert.Contains("\"unlockedLevel\":1", PlayerPrefs.GetString(SavedData.MOD_PREFIX + GameSettings.MAIN_MODLEVEL_SAVE_NAME));

        DateTime _gift = new DateTime(2030, 1, 2, 3, 4, 5);
        // Each value differs from its default, so reading it back after the reboot proves it was
        // saved and not just defaulted.
        Saved.SoftCurrency = 42;
        Saved.GetMainModeInfo().CurrentBestScore = 9;
        Saved.GetMainModeInfo().CurrentUnlockedLevel = 3;
        Saved.GetMainModeInfo().GetExtremeLevelInformation(1).Finished = true;
        Saved.UnlockCharacter(4);
        GameManager.Instance.skinManager.SetPlayerSkin(4);
        Saved.MusicOn = false;
        Saved.IsVibrationOn = false;
        Saved.OpenGiftTimer = _gift;

        Boot(prefs);
        Assert.Equal(42, Saved.SoftCurrency);
        Assert.Equal(9, Saved.GetMainModeInfo().CurrentBestScore);
        Assert.Equal(3, Saved.GetMainModeInfo().CurrentUnlockedLevel);
        Assert.True(Saved.GetMainModeInfo().GetExtremeLevelInformation(1).Finished);
        Assert.Equal(new[] { 0, 4 }, Saved.characters);
        Assert.Equal(4, GameManager.Instance.skinManager.currentSkinId);
        Assert.False(Saved.MusicOn);
        Assert.False(Saved.IsVibrationOn);
        // SoundOn was not changed here and still reads true.
        Assert.True(Saved.SoundOn);
        Assert.Equal(_gift, Saved.OpenGiftTimer);
    }

    [Fact]
    public void ThePremiumTabSellsItsSkinsForCoinsAndABoughtOneCanBeChosen()
    {
        Boot();
        // 150 coins buy one premium skin at 120 and leave 30, which is too few for a second.
        Saved.SoftCurrency = 150;
        Commands.Run("click MainPage.OnStoreButton");
        Commands.Run("click CharacterSelectPage.OnPremiumButton");
        // The premium tab lists skins 7, 8 and 9 in that order, so #0 is 7 and #1 is 8.
        Assert.Equal(new[] { 7, 8, 9 }, Array.ConvertAll(UIManager.Instance.GetComponentsInChildren<StoreChar>(), _c => _c.skinId));

        Assert.Contains("BuyCharInfoPopup/info: Buy this character for 120", Commands.Run("click StoreChar#0.OnCharButton"));
        Assert.Contains("CharacterSelectPage/coins: 30", Commands.Run("click BuyCharInfoPopup.OnBuy"));
        Assert.Equal(30, Saved.SoftCurrency);
        // Clicking a skin already owned selects it.
        Commands.Run("click StoreChar#0.OnCharButton");
        Assert.Equal(7, Saved.CurrentCharacter);

        // With 30 coins left, buying skin 8 fails: the coins stay at 30 and only 0 and 7 are
        // owned.
        Commands.Run("click StoreChar#1.OnCharButton");
        Commands.Run("click BuyCharInfoPopup.OnBuy");
        Assert.Equal(30, Saved.SoftCurrency);
        Assert.Equal(new[] { 0, 7 }, Saved.characters);
    }

    [Fact]
    public void TheSpinConfirmationWaitsUntilTheOpenUnlockPopupHasClosed()
    {
        Boot();
        // Coins are set to exactly the skin price; the spin confirmation checked at the end is
        // expected with this balance.
        Saved.SoftCurrency = DesignData.Instance.Settings.currencyToBuyPlayerSkin;
        // Five losses complete the five-games achievement, and its unlock popup opens during the
        // collect flow.
        for (int _i = 0; _i < 5; _i++)
            Lose("main", 0);
        // The two reports are joined so that both the click and the wait are checked.
        string _screen = Commands.Run("click GameOverPage.OnCollectButton") + Commands.Run("wait 2.5");
        Assert.Contains("UnlockBallPopup/info: Play 5 games", _screen);
        Assert.DoesNotContain("ConfirmationPopup", _screen);

        // Closing the unlock popup selects skin 3; only then, within 1 s, does the spin
        // confirmation appear.
        _screen = Commands.Run("click UnlockBallPopup.OnOkBtn") + Commands.Run("wait 1");
        Assert.Equal(3, Saved.CurrentCharacter);
        Assert.Contains("ConfirmationPopup/okText: Spin", _screen);
    }

    [Fact]
    public void ALevelsPositionSettingReadsTheSameUnderACommaDecimalLocale()
    {
        CultureInfo _culture = CultureInfo.CurrentCulture;
        // German culture uses a comma as the decimal separator and a dot to group digits, so a
        // culture-sensitive parse of "2.5" would give 25.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Boot();
            DesignData.Instance.Settings.mainEndlessLevels[0].positionSetting = "2.5";
            GameManager.Instance.LoadDefault();
            Engine.Frame();
            // After LoadDefault and one frame, the pillar circle's container sits at x 2.5 (to 3
            // decimals), so the setting was read without regard to the culture.
            Assert.Equal(2.5f, GameManager.Instance.levelLoader.GetComponentInChildren<PillarCircle>().visualContainer.position.x, 3);
        }
        finally
        {
            // The culture is restored even on failure; tests run one at a time, so the change
            // cannot reach another test running alongside.
            CultureInfo.CurrentCulture = _culture;
        }
    }

    [Fact]
    public void FinishingALevelSavesTheNextRandomLevelAlsoWhenItsEnvironmentHasNoSkin()
    {
        Boot();
        // Every random level gets an environment name that no skin matches.
        foreach (EndlessLevelStruct _level in DesignData.Instance.Settings.randomLevels.randomEndlessLevels)
            _level.environmentName = "Nowhere";
        Commands.Run("tap");
        ActionsController.Instance.SendOnFinishLevel();
        Assert.Contains("<b>1</b></color> COMPLETE", Commands.Run("wait 1"));
        // Finishing the main level still shows level 1 complete and saves a next level whose name
        // starts with R.
        Assert.StartsWith("R", PlayerPrefs.GetString("PROGRESSION-Saved_Level"));
    }
}
