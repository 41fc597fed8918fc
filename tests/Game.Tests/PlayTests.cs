/*
 * Plays whole runs through text commands ("tap", "wait n", "click Page.Method") and checks the
 * screen report that each command returns, along with the session and player state. The runs cover
 * level progress, death, game over, continue, fever, coins and restart. Most tests boot with a
 * null prefs path and then shape the level through DesignData settings or LevelLoader.LoadLevel
 * before the first tap. PlayToTheObstacle is the shared path up to L1's obstacle circle. The wait
 * lengths follow the timing in the class summary: segment k of a circle reaches the arrow k
 * seconds after the circle gets it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a level through the host's scene. A circle's segment 0 faces the arrow as the circle gets it, segment k
/// k seconds later; L1 = layers 0,6,1,5 (a safe ring, two safe circles, one obstacle at segment 0, the finish).
/// </summary>
public class PlayTests
{
    /// <summary>
    /// Only the report of the last command is returned, so assertions see the screen after the
    /// final command; an empty command list gives "".
    /// </summary>
    private static string Run(params string[] _commands)
    {
        string _screen = "";
        foreach (string _command in _commands)
            _screen = Commands.Run(_command);
        return _screen;
    }

    /// <summary>
    /// Evaluated at each use, so it always reads the session of the game booted last.
    /// </summary>
    private static CurrentSession Session => GameManager.Instance.userData.currentSession;

    /// <summary>Boots (no coins) and plays L1's safe circles; the obstacle circle has just got its arrow.</summary>
    private static void PlayToTheObstacle()
    {
        Scene.Load(null);
        Engine.Frame();
        // Set after the boot and before LoadDefault, so the level that LoadDefault loads is built
        // without coins.
        DesignData.Instance.Settings.generateCoins = false;
        GameManager.Instance.LoadDefault();
        // The first tap leaves the main page for play. The next three shots, each followed by a
        // 0.3 s wait so it can land, pass the safe ring and the two safe circles.
        Run("tap", "tap", "wait 0.3", "tap", "wait 0.3", "tap", "wait 0.3");
    }

    [Fact]
    public void APlayedLevelMovesOnAtEachHitAndFinishesOnTheFinishCircle()
    {
        // GetTempFileName creates the file, so it is deleted at once: the first boot then starts
        // from no saved progress. Later boots read back what was written to this path.
        string _prefs = Path.GetTempFileName();
        File.Delete(_prefs);
        try
        {
            Scene.Load(_prefs);
            Engine.Frame();
            Assert.Contains("page: 1 InGamePage", Run("tap"));

            // Three hits: the ring and the two safe circles. The longer last wait lets the
            // obstacle circle turn until WeakPoint1, its segment 1, faces the arrow, one second
            // after the circle got it.
            string _screen = Run("tap", "wait 0.3", "tap", "wait 0.3", "tap", "wait 1.2");
            Assert.Equal(3, Session.currentProgression);
            Assert.Contains("InGamePage/normalCurrentScore: 3", _screen);
            // The 0.60 fill goes with the 3 hits, matching the 60% that the game-over test shows
            // for the same progress.
            Assert.Contains("InGamePage/progressBarImage: fill 0.60", _screen);
            Assert.Contains("WeakPoint1 faces the arrow, donut counter 1", _screen);

            // One shot into WeakPoint1 and one into the finish circle. The 2 s wait covers the
            // change to the win page.
            _screen = Run("tap", "wait 0.3", "tap", "wait 2");
            Assert.Contains("page: 15 WinEndlessPage", _screen);
            Assert.Contains("<b>1</b></color> COMPLETE", _screen);

            // A second boot from the same prefs file shows level 2, so finishing level 1 was
            // saved.
            Scene.Load(_prefs);
            Engine.Frame();
            Assert.Contains("MainPage/currentLevelText: 2", Commands.Report());
        }
        finally
        {
            File.Delete(_prefs);
        }
    }

    [Fact]
    public void AShotIntoAnObstacleBreaksTheArrowAndEndsOnTheGameOverPage()
    {
        PlayToTheObstacle();

        // The obstacle sits at segment 0, which faces the arrow as soon as the circle gets it, so
        // a shot fired right away hits it.
        string _screen = Run("tap", "wait 0.3");
        Assert.Equal(PlayerState.DEAD, PlayerController.playerState);
        Assert.Contains("the arrow is broken", _screen);
        // Just after the hit the in-game page is still shown; the game-over page appears only
        // after the further 0.5 s.
        Assert.Contains("page: 1 InGamePage", _screen);

        _screen = Run("wait 0.5");
        Assert.Contains("page: 6 GameOverPage", _screen);
        Assert.Contains("GameOverPage/progressValueText: 60% COMPLETED!", _screen);
        // The best score was 0 after the boot, so 3 counts as a new record and is saved.
        Assert.Contains("GameOverPage/newRecordContainer/newRecordText: NEW RECORD 3", _screen);
        Assert.Equal(3, GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentBestScore);
    }

    [Fact]
    public void TheContinueVideoResumesTheRunFromTheCheckpoint()
    {
        PlayToTheObstacle();
        // The fatal shot plus 0.8 s brings up the continue offer with its countdown bar.
        Assert.Contains("continueContainer/progressBar: fill", Run("tap", "wait 0.8"));

        Commands.Click("ContinueCheckPopup.OnOkButton");
        Assert.Contains("[SDK] Rewarded video watched", Commands.Report());
        // The continue leaves the player IDLE, waiting for the tap that resumes the run.
        Assert.Equal(PlayerState.IDLE, PlayerController.playerState);

        Assert.Contains("page: 1 InGamePage", Run("wait 1", "tap"));   // the resume tap also shoots, into WeakPoint1
        Run("wait 0.3");
        // 4 is the 3 hits kept from before the death plus WeakPoint1, so the run resumed from the
        // checkpoint rather than from 0.
        Assert.Equal(4, Session.currentProgression);
    }

    [Fact]
    public void TheLightningStartsTheFeverAndACoinAddsToTheSoftCurrency()
    {
        Scene.Load(null);
        Engine.Frame();
        // With both frequencies at 2 (the coin range pinned by equal min and max), set before
        // LoadLevel so the test level is built with them.
        DesignData.Instance.Settings.floatLightningFreq = 2;
        DesignData.Instance.Settings.coinMinLayerFreq = DesignData.Instance.Settings.coinMaxLayerFreq = 2;
        // In the summary's L1 terms, 0 is the safe ring, 1 a circle with an obstacle at segment 0,
        // and 5 the finish.
        GameManager.Instance.levelLoader.LoadLevel(new LevelData("T", new List<int> { 0, 1, 1, 5 }), World.GoingDown);

        // Start, shoot the ring, wait for the lightning, then shoot again; the fever shows its
        // cooldown text on the in-game page.
        string _screen = Run("tap", "tap", "wait 0.3", "wait 0.8", "tap", "wait 0.3");
        Assert.True(GameManager.Instance.playerManager.isInvincible);
        Assert.Contains("InGamePage/typeOneFireLinearProgress/cooldownText:", _screen);

        _screen = Run("tap", "wait 0.3");
        // The player is still alive after shooting an obstacle circle, which shows the fever's
        // invincibility.
        Assert.Equal(PlayerState.ALIVE, PlayerController.playerState);
        // Coins were 0 after the boot, so 1 means exactly one coin.
        Assert.Equal(1, GameManager.Instance.userData.savedData.SoftCurrency);
        Assert.Contains("InGamePage/softCurrency: 1", _screen);
    }

    [Fact]
    public void TheRestartButtonReplaysTheSameLayers()
    {
        Scene.Load(null);
        Engine.Frame();
        // Set before LoadDefault so the run uses that level; its layer list is kept to compare
        // after the restart.
        GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex = 3;
        GameManager.Instance.LoadDefault();
        List<int> _layers = GameManager.Instance.levelLoader.currentLevel.layers;

        // Starting and shooting at once ends the run; the restart is then clicked on the game-over
        // page.
        Run("tap", "tap", "wait 0.8");
        Assert.Contains("page: 1 InGamePage", Run("click GameOverPage.OnRestartButton"));
        Assert.Equal(_layers, GameManager.Instance.levelLoader.currentLevel.layers);
        // The restart keeps the same layers and resets progression to 0.
        Assert.Equal(0, Session.currentProgression);

        // One hit after the restart counts as 1, so the replayed run accepts shots as usual.
        Run("wait 0.8", "tap", "wait 0.3");
        Assert.Equal(1, Session.currentProgression);
    }

    [Fact]
    public void ALetRunOutContinueLeavesTheRunOver()
    {
        PlayToTheObstacle();
        Run("tap", "wait 0.8");

        // After 4 more seconds the continue offer has run out. The tap does not resume the run:
        // the bar is gone and the player stays dead.
        string _screen = Run("wait 4", "tap");
        Assert.DoesNotContain("continueContainer", _screen);
        Assert.Contains("page: 6 GameOverPage", _screen);
        Assert.Equal(PlayerState.DEAD, PlayerController.playerState);
    }

    [Fact]
    public void AfterAContinueTheSameObstacleStillBreaksTheArrow()
    {
        PlayToTheObstacle();
        // Unlike the continue test, there is no 1 s wait after the continue, so the resume tap
        // shoots while segment 0, the obstacle, faces the arrow.
        Run("tap", "wait 0.8", "click ContinueCheckPopup.OnOkButton", "tap", "tap", "wait 0.3");

        Assert.Equal(PlayerState.DEAD, PlayerController.playerState);
    }

    [Fact]
    public void ALowerScoreKeepsTheBestScore()
    {
        PlayToTheObstacle();
        // A best of 5, set before the fatal shot, makes the run's 3 too low for a record.
        GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentBestScore = 5;

        Assert.DoesNotContain("NEW RECORD", Run("tap", "wait 0.8"));
        Assert.Equal(5, GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentBestScore);
    }

    [Fact]
    public void AShotThroughAPerfectRingAndTheCoinInsideCountsTheRingOnce()
    {
        Scene.Load(null);
        Engine.Frame();
        // No lightning means no fever; a coin is placed on every layer.
        DesignData.Instance.Settings.generateFloatLightning = false;
        DesignData.Instance.Settings.coinMinLayerFreq = DesignData.Instance.Settings.coinMaxLayerFreq = 1;
        // Layer 0 is the safe ring and 5 the finish; layer 2 is the perfect ring of the test name,
        // holding a coin.
        GameManager.Instance.levelLoader.LoadLevel(new LevelData("T", new List<int> { 0, 2, 5 }), World.GoingDown);

        Run("tap", "tap", "wait 0.3", "tap", "wait 0.3");
        Assert.Equal(1, GameManager.Instance.userData.savedData.SoftCurrency);
        // Two shots give two hits: the ring and the coin inside it count as one hit, and the coin
        // adds 1 to the coins.
        Assert.Equal(2, Session.nrOfhitsThisGame);
    }
}
