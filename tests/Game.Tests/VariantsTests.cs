/*
 * Plays short built-in or test-made levels through the loaded scene and checks the game's
 * variants: fever types and triggers, the pace colour, crust rings that drop when hit, stage
 * levels that turn between stages, timed levels, the pure endless mode and its stars, environment
 * skins and arrow materials. Boot loads the scene and turns off pickups, optionally turning
 * obstacle layers into safe ones; Play loads a layer list as the main level and starts it with a
 * tap. Each test then sends taps separated by waits and reads the player state, the current
 * session, saved data, page names from the report and scene objects found by component.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The level variants through the host's scene. A circle's segment 0 faces the arrow as the circle gets it, segment k
/// k seconds later. Layer ids: 0 safe, 1 obstacle at 0, 2 perfect at 0 and obstacle at 1, 5 finish, 7 the crust ring.
/// </summary>
public class VariantsTests
{
    private static GameSettings Settings => DesignData.Instance.Settings;
    private static CurrentSession Session => GameManager.Instance.userData.currentSession;

    private static string Run(params string[] _commands)
    {
        string _screen = "";
        foreach (string _command in _commands)
            _screen = Commands.Run(_command);
        return _screen;
    }

    /// <summary>Boots with no pickups; layers 1 to 4 made safe rings when asked (the random pools then never kill).</summary>
    private static void Boot(bool _safe = false)
    {
        Scene.Load(null);
        Engine.Frame();
        Settings.generateCoins = false;
        Settings.generateFloatLightning = false;
        List<LayerPrefab> _layers = GameManager.Instance.levelLoader.Layers;
        // The loop condition includes the flag, so without it no layer is replaced; with it ids 1
        // to 4 all point at the layer 0 prefab.
        for (int _id = 1; _safe && _id < 5; _id++)
            _layers[_id] = _layers[0];
    }

    /// <summary>Loads these layers as the main level and starts it from the main page.</summary>
    private static void Play(params int[] _layers)
    {
        // LoadDefault comes first so the main page is up when the custom level replaces its
        // layers, and the tap then starts play from there.
        GameManager.Instance.LoadDefault();
        GameManager.Instance.levelLoader.LoadLevel(new LevelData("T", _layers.ToList()), World.GoingDown);
        Run("tap");
    }

    /// <summary>
    /// Gathers every Crust in the scene's objects; an empty array means all crusts have been
    /// destroyed.
    /// </summary>
    private static Crust[] Crusts => Engine.SceneObjects.Select(_go => _go.GetComponent<Crust>()).Where(_c => _c != null).ToArray();

    [Theory]
    [InlineData(FeverTypes.Type1, FeverTypeTriggers.Perfect, "typeOneFireLinearProgress")]
    [InlineData(FeverTypes.Type2, FeverTypeTriggers.Pace, "typeTwoFireLinearProgress")]
    [InlineData(FeverTypes.Type3, FeverTypeTriggers.Perfect, "typeThreeFiverProgress")]
    [InlineData(FeverTypes.Type4, FeverTypeTriggers.Perfect, "typeFourFeverProgress")]
    public void AFeverStartsOnItsTriggerGoesThroughObstaclesAndEnds(FeverTypes _type, FeverTypeTriggers _trigger, string _hud)
    {
        Boot();
        Settings.mainFeverInfo = new FeverInfo { feverType = _type, feverTrigger = _trigger };
        // The perfect levels put layer 2 second so the second shot is a perfect hit that starts
        // the fever, followed by three obstacle layers; the pace levels need three quick safe hits
        // first.
        if (_trigger == FeverTypeTriggers.Perfect)
            Play(0, 2, 1, 1, 1, 0, 0, 0, 0, 0, 0, 5);
        else
            Play(0, 0, 0, 1, 1, 1, 0, 0, 0, 0, 0, 5);

        Run("tap", "wait 0.3", "tap", "wait 0.3");
        if (_trigger == FeverTypeTriggers.Pace)
            Run("tap", "wait 0.2");
        Assert.True(GameManager.Instance.playerManager.isInvincible);
        Assert.Equal(_type, Session.currentFever.feverType);
        // Each fever type has its own private HUD field on the in-game page, menuPages[1], read
        // here by reflection.
        UIOnFire _fever = (UIOnFire)typeof(InGamePage).GetField(_hud, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(UIManager.Instance.menuPages[1]);
        Assert.True(_fever.gameObject.activeInHierarchy);

        Run("tap", "wait 0.3", "tap", "wait 0.3", "tap", "wait 0.3");
        Assert.Equal(PlayerState.ALIVE, PlayerController.playerState);
        // Surviving three obstacles while invincible brings the progression to at least 5 layers.
        Assert.True(Session.currentProgression >= 5);

        // Two seconds with no shot lets the fever run out; the next shot into a safe layer still
        // survives.
        Run("wait 2");
        Assert.False(GameManager.Instance.playerManager.isInvincible);
        Run("tap", "wait 0.3");
        Assert.Equal(PlayerState.ALIVE, PlayerController.playerState);
    }

    [Fact]
    public void TheArrowShowsThePaceAndTurnsBackToItsFirstColourWhenThePaceLapses()
    {
        Boot();
        Settings.mainFeverInfo = new FeverInfo { feverType = FeverTypes.Type2, feverTrigger = FeverTypeTriggers.Pace };
        Play(0, 0, 0, 0, 5);
        Run("tap", "wait 0.3", "tap", "wait 0.3");
        // Two shots 0.3 s apart put the arrow in pace, shown by colour 2 of the environment skin.
        Assert.Equal(Settings.environmentSkin.GetColor(2), ArrowColour());
        Assert.DoesNotContain("[Exception]", Run("wait 4"));
        // Four seconds without a shot lets the pace lapse and the arrow goes back to colour 0.
        Assert.Equal(Settings.environmentSkin.GetColor(0), ArrowColour());
    }

    [Fact]
    public void AFallStageHitDropsTheCrustAndPlayGoesOn()
    {
        Boot();
        // Layer 7 is declared the crust ring, so the loaded level counts as a crust level.
        Settings.crustIdentifyingLayer = 7;
        Play(0, 7, 0, 0, 5);
        Assert.True(GameManager.Instance.levelLoader.currentLevel.IsCrustLevel);
        // Before it is hit the crust's rigidbody is kinematic, so it stays in place.
        Assert.True(Crusts.Single().GetComponentInChildren<Rigidbody>().isKinematic);

        Run("tap", "wait 0.3", "tap", "wait 0.3");
        // Passing the ring's layer turns physics on for the crust so it falls.
        Assert.False(Crusts.Single().GetComponentInChildren<Rigidbody>().isKinematic);
        Run("wait 1.5");
        Assert.Empty(Crusts);

        Run("tap", "wait 0.3");
        // Three shots have passed layers 0, 7 and 0, so the progression is 3 and play continues.
        Assert.Equal(3, Session.currentProgression);
        Assert.Equal(PlayerState.ALIVE, PlayerController.playerState);
    }

    [Fact]
    public void TheStagesTurnToTheNextDropItsCrustAndTheLastFinishesTheLevel()
    {
        Boot(true);
        // No initial layers, so the shots go straight into the first stage.
        Settings.numberOfInitialLayers = 0;
        Settings.stageDistanceFromCenter = 6;
        Settings.mainEndlessLevels = new List<LevelStruct>();
        Settings.stageEndlessLevels = new List<StageLevelStruct> { new StageLevelStruct { stages = new[] { "M1", "M2", "M1" }
            .Select(_level => new LevelStruct(_level, "Green", true, 0, "5", "", "", "", "", "", 0)).ToList() } };
        GameManager.Instance.levelController.currentLevel = null;   // as on a first start: no level loaded yet
        GameManager.Instance.LoadDefault();
        Assert.Equal(3, Engine.SceneObjects.Count(_go => _go.GetComponent<StageContainer>() != null));
        // Three stage containers are built, but only two crusts.
        Assert.Equal(2, Crusts.Length);

        // The first tap starts play, three shots clear M1, and 1.5 s lets the turn to the next
        // stage finish.
        Run("tap", "tap", "wait 0.3", "tap", "wait 0.3", "tap", "wait 0.3", "wait 1.5");
        Assert.Equal(1, GameManager.Instance.levelController.currentStageIndex);
        // The loader's y euler angle is compared to one decimal place, the third argument of
        // Assert.Equal.
        Assert.Equal(240f, GameManager.Instance.levelLoader.transform.eulerAngles.y, 1);
        Assert.False(Crusts[0].GetComponentInChildren<Rigidbody>().isKinematic);
        Assert.Equal("M2", GameManager.Instance.levelLoader.currentLevel.name);

        for (int _shot = 0; _shot < 4; _shot++)
            Run("tap", "wait 0.3");
        // Four shots, a 1.5 s turn and three more shots clear the last stage, which finishes the
        // level and counts one win.
        Run("wait 1.5", "tap", "wait 0.3", "tap", "wait 0.3", "tap", "wait 0.3");
        Assert.Equal(1, Session.playsWon);
        Assert.Contains("page: 15 WinEndlessPage", Run("wait 1"));
    }

    [Fact]
    public void WhenTheLevelTimeRunsOutTheFinishComes()
    {
        Boot(true);
        // The first main level is replaced by the endless level with a three-second duration, on
        // safe rings so no shot can kill.
        Settings.mainEndlessLevels[0].level = "Endless";
        Settings.mainEndlessLevels[0].levelDuration = 3;
        GameManager.Instance.LoadDefault();
        Run("tap");
        for (int _shot = 0; _shot < 6; _shot++)
            Run("tap", "wait 0.4");
        Assert.Equal(PlayerState.ALIVE, PlayerController.playerState);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Finish"));

        for (int _shot = 0; _shot < 6; _shot++)
            Run("tap", "wait 0.4");
        Assert.Equal(1, Session.playsWon);
    }

    [Fact]
    public void ThePureEndlessPlaysUntilDeathAndSavesItsBestScoreAndStars()
    {
        Boot();
        Settings.endlessFirstStar = 1;
        Settings.endlessSecondStar = 5;
        Run("click MainPage.OnPlayMainEndlessButton");
        // The popup shows the current best score, 0, against the first star at 1.
        Assert.Contains("PlayMainEndlessPopup/currentScoreText: 0/1", Commands.Report());
        List<LayerPrefab> _layers = GameManager.Instance.levelLoader.Layers;
        // All ids 0 to 4 become the obstacle layer, so every ring has an obstacle at segment 0 and
        // the run must end.
        for (int _id = 0; _id < 5; _id++)
            _layers[_id] = _layers[1];

        Assert.Contains("page: 1 InGamePage", Run("click PlayMainEndlessPopup.OnPlayEndlesss"));
        Assert.True(GameManager.Instance.levelController.currentLevel.isendless);
        // The first shot after 0.9 s scores, the second dies, and one second later the game-over
        // page is up.
        string _screen = Run("wait 0.9", "tap", "wait 0.3", "tap", "wait 1");

        Assert.Contains("page: 6 GameOverPage", _screen);
        Assert.Contains("NextStarPopup/nextScoreText: NEXT STAR AT SCORE 5", _screen);
        ModInformation _main = GameManager.Instance.userData.savedData.GetMainModeInfo();
        Assert.Equal(1, _main.CurrentEndlessScore);
        // The best score of 1 reaches the first star threshold, giving one star, and the popup
        // names 5 as the next.
        Assert.Equal(1, _main.CurrentStars);
    }

    [Fact]
    public void TheEnvironmentSkinColoursTheSceneByScoreAndADebugChangeAppliesAnother()
    {
        Boot(true);
        GameManager.Instance.LoadDefault();
        Run("wait 1");
        EnvironmentSkin _blue = DesignData.Instance.EnvironmentSkinSettings.GetSkin("Blue");
        Assert.Same(_blue, Settings.environmentSkin);
        // Camera background and pillar both take the skin's first background colour.
        Assert.Equal(Rgb(_blue.backgroundColors[0].color), Rgb(Camera.main.backgroundColor));
        Assert.Equal(Rgb(_blue.backgroundColors[0].color), Rgb(Pillar()));

        // The debug colour change takes channel values 0–255 as strings, so 255, 0, 0 gives red.
        GameManager.Instance.DebugChangeEnvironmentColor("255", "0", "0");
        Run("wait 1");
        Assert.Equal(Rgb(Color.red), Rgb(Camera.main.backgroundColor));

        // A second cohort is made from the CohortInfo resource, renamed and set to the Orange
        // environment, then added through the private cohortRef field.
        CohortInfo _second = Resources.Load<CohortInfo>("CohortInfo");
        _second.cohortName = "second";
        _second.mainEndlessLevels.ForEach(_level => _level.environmentName = "Orange");
        CohortBase _cohort = new CohortBase();
        typeof(CohortBase).GetField("cohortRef", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_cohort, _second);
        DesignData.Instance.CohortSettings.cohortList.Add(_cohort);
        GameManager.Instance.DebugChangeCohort("second");
        Run("wait 1");
        EnvironmentSkin _orange = DesignData.Instance.EnvironmentSkinSettings.GetSkin("Orange");
        Assert.Same(_orange, Settings.environmentSkin);
        Assert.Equal(Rgb(_orange.backgroundColors[0].color), Rgb(Camera.main.backgroundColor));
        Assert.Equal(Rgb(_orange.backgroundColors[0].color), Rgb(Pillar()));

        // The second background colour now applies from one point; the start tap and one shot
        // score it.
        _orange.backgroundColors[1].pointsToChange = 1;
        Run("tap", "tap", "wait 1");
        Assert.Equal(Rgb(_orange.backgroundColors[1].color), Rgb(Camera.main.backgroundColor));
    }

    [Fact]
    public void APerfectHitStartsNoPaceTriggeredFever()
    {
        Boot();
        Settings.mainFeverInfo = new FeverInfo { feverType = FeverTypes.Type1, feverTrigger = FeverTypeTriggers.Pace };
        Play(0, 2, 0, 5);
        Run("tap", "wait 0.3", "tap", "wait 0.3");
        // A perfect hit alone starts nothing when the fever is triggered by pace.
        Assert.False(GameManager.Instance.playerManager.isInvincible);
    }

    [Fact]
    public void TapsRightAfterTheLastTypeThreeHitDoNotBreakTheFever()
    {
        Boot();
        Settings.mainFeverInfo = new FeverInfo { feverType = FeverTypes.Type3, feverTrigger = FeverTypeTriggers.Perfect };
        Play(0, 2, 0, 0, 0, 0, 0, 5);
        Run("tap", "wait 0.3", "tap", "wait 0.3", "tap", "wait 0.3", "tap", "wait 0.3");
        // Two taps right after the fever's last hit must not log an exception, and 0.3 s later the
        // fever has ended.
        Assert.DoesNotContain("[Exception]", Run("tap", "tap"));
        Run("wait 0.3");
        Assert.False(GameManager.Instance.playerManager.isInvincible);
    }

    [Fact]
    public void ATypeFourFeverWithFewerLayersLeftThanArrowsStillFinishes()
    {
        Boot();
        Settings.mainFeverInfo = new FeverInfo { feverType = FeverTypes.Type4, feverTrigger = FeverTypeTriggers.Perfect };
        // The fever starts on layer 2 with only the finish layer left, fewer layers than the
        // fever's arrows.
        Play(0, 2, 5);
        Run("tap", "wait 0.3", "tap");
        Assert.DoesNotContain("[Exception]", Run("wait 0.3"));
        Run("tap", "wait 0.3");
        // The level still finishes and counts as one win.
        Assert.Equal(1, Session.playsWon);
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(5, 2)]
    [InlineData(12, 3)]
    public void ThePureEndlessScoreGivesItsStars(int _score, int _stars)
    {
        Boot();
        Settings.endlessFirstStar = 1;
        Settings.endlessSecondStar = 5;
        Settings.endlessThirdStar = 10;
        // Starts the pure endless mode directly and sets the score by hand before the death, so
        // the stars come from the score alone.
        GameManager.Instance.levelController.LoadPureEndless();
        Session.currentEndlessScore = _score;
        ActionsController.Instance.SendPlayerDeath(0);
        Run("wait 1");
        // A score equal to a threshold earns that star: 5 gives 2 stars and 12 passes the third
        // star at 10.
        Assert.Equal(_stars, GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentStars);
    }

    /// <summary>The colour of the arrow waiting to be shot.</summary>
    private static Color ArrowColour()
    {
        // The last Arrow in scene object order is taken as the one waiting; its material property
        // gives the renderer's own material instance.
        return Engine.SceneObjects.Select(_go => _go.GetComponent<Arrow>()).Last(_a => _a != null).GetComponentInChildren<MeshRenderer>().material.color;
    }

    private static Color Pillar()
    {
        // Single throws if the scene holds no SkinnableObject or more than one; the shared
        // material's colour is read.
        return Engine.SceneObjects.Select(_go => _go.GetComponent<SkinnableObject>()).Single(_s => _s != null).GetComponent<MeshRenderer>().sharedMaterial.color;
    }

    private static string Rgb(Color _c)
    {
        // Compares red, green and blue to two decimals and ignores alpha, so small float
        // differences do not fail a colour check.
        return string.Format("{0:0.00} {1:0.00} {2:0.00}", _c.r, _c.g, _c.b);
    }

    [Fact]
    public void AStageGameWithThreeInitialLayersPlaysEveryStageToTheWinPage()
    {
        Boot(true);
        Settings.stageDistanceFromCenter = 6;
        Settings.mainEndlessLevels = new List<LevelStruct>();
        Settings.stageEndlessLevels = new List<StageLevelStruct> { new StageLevelStruct { stages = new[] { "L2", "M2" }
            .Select(_level => new LevelStruct(_level, "Green", true, 0, "5", "", "", "", "", "", 0)).ToList() } };
        GameManager.Instance.LoadDefault();
        // A tap starts play; five shots clear L2, 1.5 s covers the turn and four shots clear M2 to
        // the win.
        Run("tap");
        for (int _shot = 0; _shot < 5; _shot++)
            Run("tap", "wait 0.3");
        Run("wait 1.5");
        for (int _shot = 0; _shot < 4; _shot++)
            Run("tap", "wait 0.3");
        Assert.Equal(1, Session.playsWon);
        Assert.Contains("page: 15 WinEndlessPage", Run("wait 1"));
    }

    [Theory]
    [InlineData(new[] { 0, 7, 0, 0, 7, 0, 0, 5 })]
    [InlineData(new[] { 0, 0, 0, 7, 0, 0, 5 })]
    public void WithThreeInitialLayersEveryCrustDropsAsItsRingIsPassed(int[] _layers)
    {
        Boot();
        Settings.crustIdentifyingLayer = 7;
        Play(_layers);
        // Every layer but the finish is shot, so each crust ring has been passed.
        for (int _shot = 0; _shot < _layers.Length - 1; _shot++)
            Run("tap", "wait 0.3");
        Assert.NotEmpty(Crusts);
        // Crusts may still be falling, so they are present, but none may still be kinematic.
        Assert.DoesNotContain(Crusts, _crust => _crust.GetComponentInChildren<Rigidbody>().isKinematic);
    }

    [Theory]
    [InlineData(FeverTypes.Type3)]
    [InlineData(FeverTypes.Type4)]
    public void AFeverStartedAgainWhileItRunsStillTakesOneArrowATap(FeverTypes _type)
    {
        Boot();
        Settings.mainFeverInfo = new FeverInfo { feverType = _type, feverTrigger = FeverTypeTriggers.Perfect };
        Play(1, 1, 1, 0, 5);
        // The perfect button is clicked twice, starting the fever and then starting it again while
        // it runs.
        Run("click InGamePage.OnPerfectButton", "click InGamePage.OnPerfectButton", "wait 0.1");
        Run("tap", "wait 0.15", "tap", "wait 0.15", "tap", "wait 0.15");
        Assert.Equal(PlayerState.ALIVE, PlayerController.playerState);
        // Three shots through three obstacle layers give a progression of exactly 3, one arrow for
        // each tap.
        Assert.Equal(3, Session.currentProgression);
    }

    [Fact]
    public void AGradientBackgroundFadesFromTheColourItShows()
    {
        Boot();
        Run("wait 1");
        EnvironmentSkin _orange = DesignData.Instance.EnvironmentSkinSettings.GetSkin("Orange");
        _orange.backgroundType = BackgroundType.Gradient;
        _orange.backgroundColors[1].pointsToChange = 1;
        EnvironmentManager _environment = Engine.SceneObjects.Select(_go => _go.GetComponent<EnvironmentManager>()).Single(_e => _e != null);
        // A sprite is put under the private gradient container so the gradient background has a
        // renderer to colour.
        GameObject _gradient = (GameObject)typeof(EnvironmentManager).GetField("gradientContainer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_environment);
        SpriteRenderer _sprite = new GameObject("Gradient").AddComponent<SpriteRenderer>();
        _sprite.transform.SetParent(_gradient.transform, false);
        Settings.mainEndlessLevels[0].environmentName = "Orange";
        GameManager.Instance.LoadDefault();
        // On load the gradient sprite shows the first background colour.
        Assert.Equal(Rgb(_orange.backgroundColors[0].color), Rgb(_sprite.color));

        Run("tap", "tap", "wait 0.3");
        Assert.Equal(1, Session.currentScore);
        // After one point the red channel lies between the second colour's red and the first's,
        // since InRange needs the lower bound first.
        Assert.InRange(_sprite.color.r, _orange.backgroundColors[1].color.r, _orange.backgroundColors[0].color.r);
    }

    [Fact]
    public void AnArrowOfTwoMaterialsTakesTheEnvironmentsMaterialForEach()
    {
        Boot();
        MeshRenderer _skinArrow = GameManager.Instance.skinManager.currentSkin.normalArrow.GetComponent<MeshRenderer>();
        // The skin's arrow is given a second material slot named arrowTip.
        _skinArrow.sharedMaterials = new[] { _skinArrow.sharedMaterial, new Material((Shader)null) { name = "arrowTip" } };
        Material[] _environment = { new Material((Shader)null) { name = "normalArrow" }, new Material((Shader)null) { name = "arrowTip" } };
        Settings.environmentSkin.materials.AddRange(_environment);

        Play(0, 5);
        MeshRenderer _arrow = Engine.SceneObjects.Select(_go => _go.GetComponent<Arrow>()).Last(_a => _a != null).GetComponentInChildren<MeshRenderer>();
        // The arrow in play takes the environment's two materials, in order, one for each slot.
        Assert.Equal(_environment, _arrow.sharedMaterials);
    }
}
