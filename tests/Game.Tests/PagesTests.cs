using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PagesTests
{
    /// <summary>
    /// Read on each use, so it always gives the save of the scene loaded last, never that of an
    /// earlier test.
    /// </summary>
    private static SavedData Saved => GameManager.Instance.userData.savedData;

    /// <summary>Boots, starts a run from the main page and loses it with the given score.</summary>
    private static string GameOver(int _score, bool _load = true)
    {
        // With _load false, the current scene and save are kept, so coins from an earlier run
        // still count.
        if (_load)
        {
            Scene.Load(null);
            Engine.Frame();
        }
        Commands.Run("tap");
        // The score is set just before the death so the game over page picks up this value instead
        // of a played one.
        GameManager.Instance.userData.currentSession.currentScore = _score;
        ActionsController.Instance.SendPlayerDeath(0);
        // The one-second wait lets the page change finish. The returned screen comes from the end
        // of that wait.
        return Commands.Run("wait 1");
    }

    private static int Count(string _text, string _part)
    {
        // Counts non-overlapping occurrences: "a,b,a" split on "a" gives three pieces, which makes
        // two.
        return _text.Split(_part).Length - 1;
    }

    private static bool Shown<T>() where T : Component
    {
        // Without includeInactive, Unity skips inactive objects, so a closed popup counts as not
        // shown.
        return UIManager.Instance.GetComponentsInChildren<T>().Length > 0;
    }

    [Fact]
    public void GameOverCollectAddsTheScoreToTheCoinsAndGoesHomeOnceEachTime()
    {
        Assert.Contains("page: 6 GameOverPage", GameOver(5));
        Commands.Run("click GameOverPage.OnCollectButton");
        // This label is read while it is still changing, so the expected 2 depends on how fast the
        // count runs.
        Assert.Contains("GameOverPage/currentScore: 2", Commands.Run("wait 0.5"));
        string _screen = Commands.Run("wait 2");
        Assert.Equal(5, Saved.SoftCurrency);
        // Exactly one interstitial per collect. The second round checks that a repeat shows no
        // duplicate.
        Assert.Equal(1, Count(_screen, "Interstitial"));
        Assert.Contains("page: 0 MainPage", _screen);

        // No reload, so the coins add up: 5 from before plus 4 makes 9.
        GameOver(4, false);
        _screen = Commands.Run("click GameOverPage.OnCollectButton") + Commands.Run("wait 2.5");
        Assert.Equal(9, Saved.SoftCurrency);
        Assert.Equal(1, Count(_screen, "Interstitial"));
        Assert.Contains("page: 0 MainPage", _screen);
    }

    [Fact]
    public void DoubleCollectPlaysTheVideoAndAddsTwice()
    {
        GameOver(5);
        string _screen = Commands.Run("click GameOverPage.OnDoubleCollectButton");
        Assert.Contains("Rewarded video watched", _screen);
        // A double collect adds twice the score: 2 × 5 = 10.
        Assert.Equal(10, Saved.SoftCurrency);
    }

    [Theory]
    [InlineData("OnOkBtn", "page: 10 WinAPrizePage")]
    [InlineData("OnCancelBtn", "page: 0 MainPage")]
    public void ReachingThePrizePriceAsksToSpin(string _button, string _page)
    {
        Scene.Load(null);
        // Starts 3 coins below the spin price, so collecting a score of 3 lands exactly on it.
        Saved.SoftCurrency = DesignData.Instance.Settings.currencyToBuyPlayerSkin - 3;
        GameOver(3, false);
        Assert.Contains("ConfirmationPopup/okText: Spin", Commands.Run("click GameOverPage.OnCollectButton") + Commands.Run("wait 2.5"));
        Assert.Contains(_page, Commands.Run("click ConfirmationPopup." + _button) + Commands.Run("wait 0.5"));
    }

    [Fact]
    public void GameOverModesButtonGoesToTheModesPage()
    {
        GameOver(1);
        Assert.Contains("page: 3 GamemodsPage", Commands.Run("click GameOverPage.GoToModesPage"));
    }

    private static string[] Labels()
    {
        // Names come back in child order, so the array assertions also check the order of the
        // labels.
        return UIManager.Instance.currentPage.GetComponentsInChildren<GameOverLabel>().Select(_l => _l.GetType().Name).ToArray();
    }

    private static void Restart()
    {
        // Each call adds one more death on the same level. The label rules count these deaths.
        Commands.Run("click GameOverPage.OnRestartButton");
        ActionsController.Instance.SendPlayerDeath(0);
        Commands.Run("wait 0.6");
    }

    [Fact]
    public void GameOverLabelsShowEachByItsRule()
    {
        Boot();
        Commands.Run("click MainPage.OnLevelSelectorPage");
        Commands.Run("click LevelSelectorStandard.OnPlay");
        ActionsController.Instance.SendPlayerDeath(0);
        Commands.Run("wait 1");
        Assert.Equal(new[] { "GOFreeGiftLabel", "GOUntilNextLabel" }, Labels());

        // A gift timer in the future hides the free gift label. Coins at the price bring up the
        // prize label instead.
        Saved.OpenGiftTimer = DateTime.Now.AddMinutes(5);
        Saved.SoftCurrency = DesignData.Instance.Settings.currencyToBuyPlayerSkin;
        Restart();
        Assert.Equal(new[] { "GOWinAPrizeLabel" }, Labels());

        Restart();
        Restart();
        Assert.Contains("GOSkipLevelLabel", Labels());
        Restart();
        Assert.Contains("GOFreeStarsLabel", Labels());
        int _coins = Saved.SoftCurrency;
        Assert.Contains("Rewarded video watched", Commands.Run("click GOFreeStarsLabel.OnButton"));
        // A free stars video adds 25 coins, and afterwards the label is not offered again.
        Assert.Equal(_coins + 25, Saved.SoftCurrency);
        Assert.DoesNotContain("GOFreeStarsLabel", Labels());
        Assert.DoesNotContain("GORateUsLabel", Labels());
        // Presets the lost count so that the death inside the next Restart brings up rate us.
        GameManager.Instance.userData.currentSession.playsLost = 9;
        Restart();
        Assert.Contains("GORateUsLabel", Labels());
        Assert.DoesNotContain("GOInviteFrindsLabel", Labels());

        string _screen = Commands.Run("click GOSkipLevelLabel.OnButton");
        Assert.Contains("Rewarded video watched", _screen);
        Assert.Contains("Level2/uiUnlockedGO: UNLOCKED", _screen);
    }

    [Fact]
    public void OpeningTheGiftAddsItsCoinsAndStartsTheCountdown()
    {
        GameOver(0);
        Assert.Contains("page: 9 GiftPage", Commands.Run("click GOFreeGiftLabel.OnButton"));
        string _screen = Commands.Run("click GiftPage.OpenGiftButton") + Commands.Run("wait 1");
        Assert.Equal(DesignData.Instance.Settings.freeGiftCurrencyFirstGiftOpened, Saved.SoftCurrency);
        // Accepts 4 or 5 minutes, so the one second waited can cross a minute boundary either way.
        Assert.Matches("GiftPage/untilNextTime: 00:0[45]:[0-5][0-9]", _screen);

        _screen = Commands.Run("click GODoubleGiftLabel.OnButton");
        // The double gift adds the first gift's amount once more, which makes twice the amount in
        // total.
        Assert.Equal(2 * DesignData.Instance.Settings.freeGiftCurrencyFirstGiftOpened, Saved.SoftCurrency);
        Assert.Contains("earnedLabel/uiScore: 2x" + DesignData.Instance.Settings.freeGiftCurrencyFirstGiftOpened, _screen);


        _screen = Commands.Run("click GiftPage.OnBackButton");
        Assert.Contains("page: 6 GameOverPage", _screen);
        Assert.DoesNotContain("GOFreeGiftLabel", Labels());
    }

    /// <summary>
    /// Rows: a last time of 5 with 1 login gives 15 minutes, 60 gives 60, and 5 with 20 logins
    /// gives 120.
    /// </summary>
    [Theory]
    [InlineData(5, 1, 15)]
    [InlineData(60, 1, 60)]
    [InlineData(5, 20, 120)]
    public void AnOpenedGiftGivesItsAmountAndClimbsTheTimerLadder(int _lastTime, int _logins, int _minutes)
    {
        Scene.Load(null);
        Saved.FirstGiftOpened = true;
        Saved.LastTimeFreeGift = _lastTime;
        Saved.TotalLogin = _logins;
        Engine.Frame();
        UIManager.Instance.ChangePage((int)PageId.GIFT);
        Commands.Run("click GiftPage.OpenGiftButton");
        Commands.Run("wait 1");
        // With FirstGiftOpened set, the gift gives 30 instead of the first-gift amount.
        Assert.Equal(30, Saved.SoftCurrency);
        // Rounding absorbs the second that passed while waiting.
        Assert.Equal(_minutes, Math.Round((Saved.OpenGiftTimer - DateTime.Now).TotalMinutes));

        // A timer one minute in the past must not show a negative countdown.
        Saved.OpenGiftTimer = DateTime.Now.AddMinutes(-1);
        Assert.DoesNotContain("untilNextTime: 00:-", Commands.Run("wait 0.1"));
    }

    [Theory]
    [InlineData("0", "7,8")]
    [InlineData("0,7,8", "9")]
    [InlineData("0,7,8,9", "0")]
    public void TheSpinUnlocksASkinThePlayerDoesNotOwnAndContinueEquipsIt(string _owned, string _picks)
    {
        Scene.Load(null);
        Engine.Frame();
        // _owned lists the skins already owned, and _picks lists the skins the spin may give.
        Saved.characters = _owned.Split(',').Select(int.Parse).ToList();
        Saved.SoftCurrency = 150;
        UIManager.Instance.ChangePage((int)Pages.WINAPRIZE);
        Commands.Run("click WinAPrizePage.OnButtonClick");
        string _screen = Commands.Run("wait 5.5") + Commands.Run("click WinAPrizePage.OnContinue");

        Assert.Contains(Saved.CurrentCharacter.ToString(), _picks.Split(','));
        Assert.Contains(Saved.CurrentCharacter, Saved.characters);
        // When every skin is owned, the spin gives skin 0 and costs nothing. Otherwise 150 − 30 =
        // 120 is spent.
        Assert.Equal(_picks == "0" ? 150 : 30, Saved.SoftCurrency);
        Assert.Contains("page: 0 MainPage", _screen);
        Assert.DoesNotContain("Exception", _screen);
    }

    private static string Boot(int _page = -1)
    {
        Scene.Load(null);
        Engine.Frame();
        if (_page >= 0)
        {
            Commands.Run("tap");
            // Starts a run before jumping straight to the page.
            UIManager.Instance.ChangePage(_page);
        }
        return Commands.Run("wait 0.1");
    }

    private static bool Active(string _name)
    {
        // includeInactive finds hidden objects too. activeSelf reads the object's own flag,
        // whatever its parents are. First throws if the name is absent.
        return UIManager.Instance.GetComponentsInChildren<Transform>(true).First(_t => _t.name == _name).gameObject.activeSelf;
    }

    [Theory]
    [InlineData("OnCollectButton", 105)]
    [InlineData("OnDoubleCollectButton", 210)]
    public void WinPageAddsTheScoreAndTheFirstFinishBonusThenGoesHome(string _button, int _coins)
    {
        Scene.Load(null);
        Engine.Frame();
        Commands.Run("tap");
        GameManager.Instance.userData.currentSession.currentScore = 5;
        UIManager.Instance.ChangePage((int)MenuPages.WinPage);
        // 105 is the score of 5 plus a first finish bonus of 100. The double button gives 2 × 105
        // = 210.
        Assert.Contains("WinPage/totalEarnedUI: 105", Commands.Run("wait 0.1"));
        Assert.Contains("page: 0 MainPage", Commands.Run("click WinPage." + _button) + Commands.Run("wait 1.5"));
        Assert.Equal(_coins, Saved.SoftCurrency);
    }

    [Fact]
    public void WinPageRateOpensTheStoreAndShareOpensTheInvitePopupWhoseLinksOpen()
    {
        Boot((int)MenuPages.WinPage);
        Commands.Run("click WinPage.OnRateUsButton");
        Assert.Equal(DesignData.Instance.Settings.androidGameStorePage, Engine.OpenedUrls.Last());
        Commands.Run("click WinPage.OnShareButton");
        foreach (string _button in new[] { "OnFacebookButton", "OnEmailButton", "OnSMSBUtton", "OnWhatsAppButton", "OnViberButton", "OnTelegramButton" })
            Commands.Run("click InvitePopup." + _button);
        // Skip(1) drops the store link opened by the rate button. Only the URL schemes are
        // compared.
        Assert.Equal(new[] { "fb-messenger", "mailto", "sms", "whatsapp", "viber", "tg" }, Engine.OpenedUrls.Skip(1).Select(_url => _url.Split(':')[0]));
    }

    [Fact]
    public void WinEndlessPageContinuesHomeAfterTheInterstitial()
    {
        Boot();
        Commands.Run("tap");
        ActionsController.Instance.SendOnFinishLevel();
        Assert.Contains("page: 15 WinEndlessPage", Commands.Run("wait 1"));
        string _screen = Commands.Run("click WinEndlessPage.OnContinueButton");
        // The interstitial must come before the main page. IndexOf gives -1 when it is missing,
        // which falls below the range.
        Assert.InRange(_screen.IndexOf("Interstitial"), 0, _screen.IndexOf("page: 0 MainPage"));
    }

    [Fact]
    public void SettingsTogglesChangeWhatIsSavedAndTheIcons()
    {
        Boot();
        Commands.Run("click MainPage.OnChangeSoundButton");
        Commands.Run("click SettingsPopup.MuteMusic");
        Commands.Run("click SettingsPopup.MuteSound");
        Commands.Run("click SettingsPopup.OnVibrationOff");
        Assert.False(Saved.MusicOn || Saved.SoundOn || Saved.IsVibrationOn);
        // "virbationOff" is spelled as the object is named in the scene.
        Assert.True(Active("musicOff") && Active("soundOff") && Active("virbationOff"));
        Commands.Run("click SettingsPopup.UnmuteSound");
        Assert.True(Saved.SoundOn && Active("soundOn"));

        Assert.Contains("[SDK] Restore purchases", Commands.Run("click SettingsPopup.OnRestoreButton"));
        Assert.Contains("PrivacyPopup/privacyText: Privacy policy", Commands.Run("click SettingsPopup.OnPrivacyPopup"));
    }

    [Fact]
    public void SettingsOpensWithTheSavedMusicIcon()
    {
        Boot();
        Saved.MusicOn = false;
        Commands.Run("click MainPage.OnChangeSoundButton");
        Assert.True(Active("musicOff") && !Active("musicOn"));
    }

    [Fact]
    public void ReviewPopupOpensTheRateLinkThenClosesOnReturn()
    {
        Boot();
        UIManager.Instance.OpenRatePopup();
        Commands.Run("wait 1.6");
        UIManager.Instance.reviewPopup.secondsToWait = 0;
        Commands.Run("click ReviewPopup.GoToReview");
        Assert.Equal(DesignData.Instance.Settings.androidGameStorePage, Engine.OpenedUrls.Last());
        // Pausing and resuming stands for leaving the app for the review and coming back, which
        // closes the popup.
        Engine.Pause(true);
        Engine.Pause(false);
        Commands.Run("wait 0.1");
        Assert.False(UIManager.Instance.reviewPopup.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("OnYesButton", 2)]
    [InlineData("OnNoButton", 1)]
    public void NotificationPopupSavesTheAnswer(string _button, int _status)
    {
        Boot();
        UIManager.Instance.OpenNotificationPopup();
        Commands.Run("wait 1.6");
        // A notification is registered exactly when the answer is ACCEPT.
        Assert.Equal(_status == NotificationPopup.ACCEPT, Commands.Run("click NotificationPopup." + _button).Contains("Gift notification registered"));
        Assert.Equal(_status, Saved.NotificationPopupStatus);
        Commands.Run("wait 2.6");
        Assert.False(Shown<NotificationPopup>());
    }

    [Fact]
    public void FetchPopupWaitsForAVideoThenPlaysIt()
    {
        GameOver(5);
        // With no rewarded video available, the popup waits and no coins are added until one
        // becomes available.
        Scene.Sdk.rewardedAvailable = false;
        Assert.Contains("FetchPopup/title: Loading video", Commands.Run("click GameOverPage.OnDoubleCollectButton") + Commands.Run("wait 1"));
        Assert.Equal(0, Saved.SoftCurrency);
        Scene.Sdk.rewardedAvailable = true;
        Commands.Run("wait 1");
        Assert.Equal(10, Saved.SoftCurrency);
        Assert.False(Shown<FetchPopup>());
    }

    [Fact]
    public void InformationPopupOkCallsItsCallbackAndCloses()
    {
        Boot();
        bool _called = false;
        UIManager.Instance.OpenInformationPopup("T", "I", "Ok", () => _called = true);
        Commands.Run("click InformationPopup.OnOkBtn");
        Assert.True(_called);
        Assert.False(Shown<InformationPopup>());
    }

    [Fact]
    public void AboutUsOpensItsLinksAndGoesBack()
    {
        Boot();
        Commands.Run("click MainPage.OnAboutUsButton");
        int _before = Engine.OpenedUrls.Count;
        foreach (string _button in new[] { "OnFacebookBtn", "OnInstagramBtn", "OnCheckOutButton", "OnNewsletterButton", "OnCheckGamesButton", "OnFeedbackButton" })
            Commands.Run("click AboutUsPage." + _button);
        // Each of the six buttons opens exactly one link.
        Assert.Equal(_before + 6, Engine.OpenedUrls.Count);
        Assert.Contains("page: 0 MainPage", Commands.Run("click AboutUsPage.HomeButton"));
    }

    [Theory]
    [InlineData(MenuPages.CreditPage, "CreditPage.HomeButton", "page: 1 InGamePage")]
    [InlineData(MenuPages.CreditModePage, "CreditModePage.HomeButton", "page: 0 MainPage")]
    [InlineData(MenuPages.GamemodsPage, "GamemodsPage.GoHome", "page: 0 MainPage")]
    [InlineData(MenuPages.GameLostPage, "GameLostPage.OnHomePage", "page: 0 MainPage")]
    [InlineData(MenuPages.GameLostPage, "GameLostPage.OnReplayButton", "page: 1 InGamePage")]
    public void InfoPagesGoWhereTheirButtonsSay(MenuPages _page, string _button, string _to)
    {
        Boot((int)_page);
        Assert.Contains(_to, Commands.Run("click " + _button));
    }

    [Fact]
    public void GameLostSkipLevelPlaysTheVideoThenUnlocks()
    {
        Boot();
        Commands.Run("click MainPage.OnLevelSelectorPage");
        Commands.Run("click LevelSelectorStandard.OnPlay");
        UIManager.Instance.ChangePage((int)MenuPages.GameLostPage);
        string _screen = Commands.Run("click GameLostPage.OnSkipLevelButton");
        Assert.Contains("Rewarded video watched", _screen);
        Assert.Contains("Level2/uiUnlockedGO: UNLOCKED", _screen);
    }

    [Fact]
    public void LoadingScreenCountsDownThenStartsTheAudio()
    {
        Boot();
        UIManager.Instance.loadingPopup.Open();
        int _seconds = DesignData.Instance.Settings.androidLoadingScreenWaitTimeBelow6;
        // The counter starts at the setting's value. After that many seconds the music starts and
        // the screen closes.
        Assert.Contains("LoadingScreen/uiCounter: " + _seconds, Commands.Run("wait 0.1"));
        Assert.Contains("musicSource plays", Commands.Run("wait " + _seconds));
        Assert.False(Shown<LoadingScreen>());
    }

    [Fact]
    public void CameraFlashFadesOutAndTheFireVignetteToggles()
    {
        Boot();
        UIManager.Instance.Flash(0.5f, Color.white);
        Commands.Run("wait 0.25");
        Image _flash = UIManager.Instance.GetComponentInChildren<CameraFlash>().GetComponentInChildren<Image>();
        // Halfway through a 0.5 s fade the alpha is near 0.5. The range allows for frame steps.
        Assert.InRange(_flash.color.a, 0.3f, 0.7f);
        Commands.Run("wait 0.3");
        Assert.False(Shown<CameraFlash>());

        UIManager.Instance.ActivateFireVigniete(true);
        Assert.True(Active("onFireVigniete"));
        UIManager.Instance.ActivateFireVigniete(false);
        Assert.False(Active("onFireVigniete"));
    }

    [Fact]
    public void TheSkipLevelLabelShowsAtTheThirdDeathOnALevel()
    {
        // First death. The Restart below is the second, and the skip label appears only at the
        // third.
        GameOver(0);
        Restart();
        Assert.DoesNotContain("GOSkipLevelLabel", Labels());
        Restart();
        Assert.Contains("GOSkipLevelLabel", Labels());
    }
}
