/*
 * Exercises the game's ads, purchases, analytics, cross-promotion, sharing, audio and
 * review-request services by driving a loaded scene through its command layer (clicks, taps,
 * engine time) and then inspecting the SDK stub's flags and recorded events, the saved user data
 * and the screen report text. Most tests start with Boot; the ones that change design settings
 * call Scene.Load alone, edit the settings and only then run a frame, so the first frame already
 * reads the new values. The static properties and helpers read shared singletons, so each test
 * sees whatever state the load left.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests
{
    /// <summary>
    /// Live view of the persisted user data; writes here change what the game sees at once, with no
    /// save step.
    /// </summary>
    private static SavedData Saved => GameManager.Instance.userData.savedData;
    private static GameSettings Settings => DesignData.Instance.Settings;

    private static void Boot()
    {
        // Scene.Load followed by one frame, so the scene's first update has run before any
        // assertion looks at pages or SDK flags.
        Scene.Load(null);
        Engine.Frame();
    }

    private static T Field<T>(object _owner, string _name)
    {
        // Reads a private instance field by reflection on the runtime type; GetField with these
        // flags only finds fields declared on that exact type, not private fields of a base class.
        return (T)_owner.GetType().GetField(_name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_owner);
    }

    private static Dictionary<string, object> Event(string _name)
    {
        // Takes the most recent event with that name, so a repeated event is checked by its last
        // parameters. The alpha test compares the result with null, so a name that was never sent
        // has to come back as null here.
        return Scene.Sdk.events.LastOrDefault(_e => _e.Key == _name).Value;
    }

    [Fact]
    public void TheBannerShowsWhereThePagesAskAndTheGameOverInterstitialCallsBack()
    {
        Boot();
        // The main page asks for the banner and the About Us page hides it; both states are read
        // from the SDK stub's flag.
        Assert.True(Scene.Sdk.bannerShown);
        Commands.Click("MainPage.OnAboutUsButton");
        Assert.False(Scene.Sdk.bannerShown);

        Commands.Click("AboutUsPage.HomeButton");
        Commands.Run("tap");
        // Layer index 0 is passed to the death report; one second of engine time lets the
        // game-over page appear before its button is clicked.
        ActionsController.Instance.SendPlayerDeath(0);
        Engine.Run(1f);
        string _screen = Commands.Run("click GameOverPage.GoToMainPage");
        // Going home from game over shows an interstitial, and the report shows its close callback
        // ran because the main page (page 0) was reached afterwards.
        Assert.Contains("Interstitial shown and closed", _screen);
        Assert.Contains("page: 0 MainPage", _screen);
    }

    [Fact]
    public void WithAdsRemovedNoBannerNorInterstitialShows()
    {
        Boot();
        Saved.RemoveAds = true;
        Commands.Click("MainPage.OnStoreButton");
        Assert.False(Scene.Sdk.bannerShown);

        bool _closed = false;
        GameManager.Instance.adsController.ShowInterstitial(() => _closed = true);
        // With ads removed the close callback has already run by the time ShowInterstitial
        // returns, and the report never mentions an interstitial.
        Assert.True(_closed);
        Assert.DoesNotContain("Interstitial", Commands.Report());
    }

    [Theory]
    [InlineData(true, "Rewarded video watched")]
    [InlineData(false, "No internet connection")]
    public void ARewardedVideoIsWatchedOrWithoutAVideoSaysNoInternet(bool _available, string _shown)
    {
        Boot();
        Scene.Sdk.rewardedAvailable = _available;
        // Offline in both cases: with a video available it is still watched, so availability alone
        // decides the outcome.
        Engine.Offline = true;
        bool? _watched = null;
        GameManager.Instance.adsController.DisplayRewarded(_ok => _watched = _ok);
        Engine.Frame();

        Assert.Contains(_shown, Commands.Report());
        if (!_available)
        {
            // Without a video the callback's false is checked only after the information popup's
            // OK is clicked.
            Commands.Click("InformationPopup.OnOkBtn");
            Assert.False(_watched);
        }
        else
        {
            Assert.True(_watched);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheNoAdsButtonReachesTheStoreAndOnlyAPaidPurchaseRemovesAds(bool _paid)
    {
        Scene.Load(null);
        //only Alpha shows the no-ads button (MainPage.Show hides it while prototyping and key iterative)
        Settings.gameState = GameState.Alpha;
        if (_paid)
            Scene.Sdk.SetPaid(Settings.removeAdsId);
        Engine.Frame();
        Button _noAds = Field<Button>(UIManager.Instance.currentPage, "noAdsButton");
        Assert.True(_noAds.gameObject.activeSelf);

        string _screen = Commands.Run("click MainPage.OnNoAdsButton");

        Assert.Contains("[SDK] Purchase arrowtower.removeads: " + (_paid ? "paid" : "not paid"), _screen);
        Assert.Equal(_paid, Saved.RemoveAds);
        // After a paid purchase the button must be hidden or not interactable; unpaid it stays
        // both visible and usable.
        Assert.Equal(!_paid, _noAds.gameObject.activeSelf && _noAds.interactable);
        // The banner follows the same switch: it stays up unless ads were removed.
        Assert.Equal(!_paid, Scene.Sdk.bannerShown);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AStorePurchaseClosesThePendingPopupAndUnlocksOnlyWhenPaid(bool _paid)
    {
        Boot();
        if (_paid)
        {
            Scene.Sdk.SetPaid("arrowtower.skin.golden");
            Scene.Sdk.SetPaid(Settings.unlockAllLevelsId);
        }
        Commands.Click("MainPage.OnStoreButton");
        int _failures = 0;

        // A popup is opened and animated first so the test can check that a purchase result closes
        // it.
        UIManager.Instance.OpenInformationPopup("Store", "Purchasing", "OK");
        UIManager.Instance.StartInformationPopupAnimation();
        GameManager.Instance.iapController.PurchaseCharacter("arrowtower.skin.golden", null, () => _failures++);
        // Checked between the two purchases: the first purchase alone must already have closed the
        // popup.
        Assert.Null(UIManager.Instance.currentPopup);
        GameManager.Instance.iapController.PurchaseUnlockLevels(null, () => _failures++);

        // Character 7 is what the test expects a paid golden-skin purchase to add to the saved
        // characters.
        Assert.Equal(_paid, Saved.characters.Contains(7));
        Assert.Equal(_paid, Saved.UnlockedAllLevels);
        // Each unpaid purchase calls its failure callback once, so two unpaid purchases give 2 and
        // two paid ones give 0.
        Assert.Equal(_paid ? 0 : 2, _failures);
    }

    [Fact]
    public void TheGameSendsItsAnalyticsEventsWithTheirParameters()
    {
        Boot();
        Commands.Run("tap");
        // A tap on the main page starts level L1 in the default mode, which the GameStart event
        // reports.
        Assert.Equal("L1", Event("GameStart")["LevelName"]);
        Assert.Equal("defaultMod", Event("GameStart")["GameModeName"]);

        ActionsController.Instance.SendOnUseContinue();
        ActionsController.Instance.SendPlayerDeath(2);
        Engine.Run(1f);
        // The layer index passed to SendPlayerDeath comes through unchanged as the GameOver
        // parameter.
        Assert.Equal(2, Event("GameOver")["LayerIndex"]);
        Assert.Equal(0f, Event("GameOver")["LevelProgress"]);
        Assert.Equal("default", Event("CohortStatus")["CohortName"]);
        Assert.Equal(0, Event("ContinueFromCheckpoint")["Score"]);

        Commands.Click("GameOverPage.GoToMainPage");
        Commands.Click("MainPage.OnStoreButton");
        // A button press is reported with a name made of the page and the button.
        Assert.Equal("MainPage-Store", Event("ButtonPressed")["ButtonName"]);
        Assert.Equal("default", Event("CohortChanged")["CohortName"]);
    }

    [Theory]
    [InlineData(GameState.KeyIterative, true)]
    [InlineData(GameState.Alpha, false)]
    public void AnalyticsEventsAreSentUnlessTheGameIsInAlpha(GameState _state, bool _sent)
    {
        Scene.Load(null);
        Settings.gameState = _state;
        // The frame runs after the state is set, so the analytics code reads the chosen state from
        // its first update on.
        Engine.Frame();
        Commands.Run("tap");
        ActionsController.Instance.SendOnFinishLevel();

        Assert.Equal(_sent, Event("GameStart") != null);
        // Alpha suppresses both the start and the win events; KeyIterative sends both.
        Assert.Equal(_sent, Event("LevelWin") != null);
    }

    [Fact]
    public void AfterEnoughGamesTheMainPageShowsAPromotionWhoseLinkOpens()
    {
        Boot();
        // Exactly the minimum game count is enough for the promotion to be offered.
        Saved.TotalGamesPlayed = Settings.crossPromotionMinGamesToDisplay;
        Engine.Run(0.5f);
        Commands.Click("MainPage.OnStoreButton");
        // Going to the store and back makes the main page show again, and that reshow is when the
        // promotion appears.
        string _screen = Commands.Run("click CharacterSelectPage.OnHomePage");
        Assert.True(Field<GameObject>(UIManager.Instance.currentPage, "animatedGifContainer").activeSelf);
        Assert.Contains("crossPromotionName: Tower Ball", _screen);
        // The animated image alternates between two numbered gif files, so either one may be the
        // one playing.
        Assert.Matches("Playing towerball_[12].gif", _screen);

        Commands.Click("MainPage.OnCrossPromotionLink");
        Assert.Contains("https://apps.example/android/towerball", Engine.OpenedUrls);
        Assert.Equal("Tower Ball", Event("CrossPromotion")["Link"]);
    }

    [Fact]
    public void OnAnIosDeviceThePromotionsFollowTheIosFlagsAndTheLinkOpensTheIosStore()
    {
        Scene.Load(null);
        Engine.Platform = RuntimePlatform.IPhonePlayer;
        // The first promotion's Android flag is cleared; on an iPhone platform the promotion must
        // still be offered, following the iOS flags.
        Settings.crossPromotionDesign[0].useAndroid = false;
        Saved.TotalGamesPlayed = Settings.crossPromotionMinGamesToDisplay;
        Engine.Run(0.5f);
        Commands.Click("MainPage.OnStoreButton");
        Assert.Contains("crossPromotionName: Tower Ball", Commands.Run("click CharacterSelectPage.OnHomePage"));

        Commands.Click("MainPage.OnCrossPromotionLink");
        // The link opens the iOS store address rather than the Android one.
        Assert.Contains("https://apps.example/ios/towerball", Engine.OpenedUrls);
    }

    [Theory]
    [InlineData(true, false, "Tower Ball,Skill Arena")]
    [InlineData(false, true, "")]
    public void APromotionThatDependsOnLocationIsLeftOutForAnExcludedCountryAndNoneWithoutTheServer(bool _usIncluded, bool _offline, string _promotions)
    {
        Scene.Load(null);
        if (_usIncluded)
            Settings.countriesToExcludeCP.Remove("US");
        Engine.Offline = _offline;
        Engine.Run(0.5f);

        CrossPromotionManager _manager = GameManager.Instance.crossPromotionManager;
        // Two draws may repeat a promotion or return null, so nulls are dropped, names
        // deduplicated and sorted descending to give a fixed order for the join.
        IEnumerable<string> _names = new[] { _manager.GetNextPromotion(), _manager.GetNextPromotion() }.Where(_p => _p != null)
            .Select(_p => _p.crossName).Distinct().OrderByDescending(_n => _n);
        Assert.Equal(_promotions, string.Join(",", _names));
        // Offline, no promotion is offered and the missing server response must not raise an
        // exception.
        Assert.DoesNotContain("[Exception]", Commands.Report());
    }

    [Fact]
    public void TheTelegramShareSendsTheInviteMessage()
    {
        Boot();
        Commands.Click("MainPage.OnShareButton");
        Commands.Click("InvitePopup.OnTelegramButton");
        // The invite opens a message URL carrying the configured check-out message as its text.
        Assert.Contains("tg://msg?text=" + Settings.checkOutGameMessage, Engine.OpenedUrls);
    }

    [Fact]
    public void MusicAndSoundsFollowTheSavedSettingsAndTheToggleChangesTheTrack()
    {
        Boot();
        Assert.Contains("[Audio] soundSource plays buttonSound", Commands.Run("click MainPage.OnChangeSoundButton"));
        Commands.Click("SettingsPopup.MuteSound");
        Commands.Click("SettingsPopup.MuteMusic");
        // With sounds muted, the close click no longer plays the button sound, and the music
        // source itself is muted rather than stopped.
        Assert.DoesNotContain("buttonSound", Commands.Run("click SettingsPopup.OnCloseButton"));
        Assert.True(Field<AudioSource>(GameManager.Instance.audioManager, "musicSource").mute);

        Engine.BeginScene();
        // A track toggle is built in the scene between BeginScene and EndScene, with a Toggle
        // component added because SpinToggle works through one.
        SpinToggle _toggle = Scene.Add<SpinToggle>("MusicTrack1", UIManager.Instance.transform);
        _toggle.gameObject.AddComponent<Toggle>();
        Engine.EndScene();
        _toggle.InitToggle(Color.white, Color.gray, true);
        // Choosing track 1 starts Music1 on the still-muted music source and saves the track
        // number.
        Assert.Contains("[Audio] musicSource plays Music1 (muted)", Commands.Run("click SpinToggle.OnStateChange 1"));
        Assert.Equal(1, Saved.MusicTrack);
    }

    [Theory]
    [InlineData(3, false)]
    [InlineData(4, true)]
    public void TheNativeReviewIsRequestedOnceFromTheLevelTheSettingsSay(int _levelIndex, bool _requested)
    {
        Boot();
        Commands.Run("tap");
        // Overrides the level index after the level starts, so the finish handler sees 3 or 4; the
        // settings put the review threshold between them.
        GameManager.Instance.levelController.currentLevel.levelIndex = _levelIndex;
        ActionsController.Instance.SendOnFinishLevel();
        Engine.Run(1f);

        string _screen = Commands.Report();
        Assert.Contains("page: 15 WinEndlessPage", _screen);
        Assert.Equal(_requested, _screen.Contains("[NativeReviewRequest] Review requested"));
        // The review is requested at most once: the saved Reviewed flag records that it happened.
        Assert.Equal(_requested, Saved.Reviewed);
    }
}
