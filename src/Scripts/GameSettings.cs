/*
 * Holds the game's tunable values in one ScriptableObject asset. Some fields are edited in the
 * inspector and cover gameplay, visuals, camera, links and shapes. Many hidden fields are
 * overwritten by ApplyCohort from a CohortBase, so after that call they hold the cohort's values
 * rather than the asset's. ApplyCohort reads Camera.main and GameManager.Instance, so it can only
 * run once both exist. A few helpers derive answers from the stored data: a shape lookup by name,
 * checks for a pace fever or a stage-only setup, and a random hit message. ShapeDefine maps base
 * layer ids to replacement ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Settings for the game. Useful data for controling the game.
/// Contains varibales such as the game name, game state and score vies
/// </summary>
public class GameSettings : ScriptableObject
{

    /// <summary>
    /// Keeps the last cohort name
    /// </summary>
    [HideInInspector]
    public string currentCohortName = string.Empty;

    /// <summary>
    /// Static, so it belongs to the type and not to any settings asset. Unity does not serialize
    /// static fields, so the value comes from this initializer or from code that assigns it at
    /// runtime.
    /// </summary>
    public static int DOUBLE_COINS_MULTIPLIER = 2;

    /// <summary>
    /// Shared static strings, kept out of serialization like the multiplier above. They are not
    /// readonly, so any code can reassign them for every instance at once.
    /// </summary>
    public static string MAIN_MODLEVEL_SAVE_NAME = "defaultMod";
    public static string DEFAULT_COHORT_NAME = "default";

    /// <summary>
    /// Show or hide the debug functions that would spawn new levels
    /// </summary>
    public bool showDebug = true;

    [Header("Game Settings")]
    public string gameName;

    /// <summary>
    /// This is useful for controling the game: ready, start, win and gameover state
    /// </summary>
    public GameState gameState;

    [Tooltip("This is for saving the endless level so the user will always have the current level active even if he quits the game")]
    public bool saveCurrentEndlessLevel;

    public List<int> customEventsLVLS;

    [Space]
    [Header("DesignData")]
    [Header("Target Stack")]
    [Tooltip("If you use fall level this represents the force of tower explosion")]
    public float exposionForce;

    public float feverOnFlashDuration;

    public Color feverOnFlashColor;

    /// <summary>
    /// Initializers such as 5 and Color.black only seed a newly created asset. Once Unity has
    /// serialized the asset, the stored values take precedence over these defaults.
    /// </summary>
    public float feverOffFlashDuration = 5;

    public Color feverOffFlashColor = Color.black;
    public float finishWaveDuration = 3;
    public float finishWaveSize = 2;
    /// <summary>
    /// Range only limits the inspector slider to 0..1. Values assigned from code are not clamped.
    /// </summary>
    [Range(0, 1)]
    public float finishWaveInitialAlpha = 0.7f;
    public float finishWaveDelay = 0.5f;

    public float finishConfettiDelay = 0.3f;
    public AnimationCurve finishWaveCurve;

    /// <summary>
    /// The rotation layer push multiplier, the multiplier that calculates how much the layers
    /// are thrown away on each hit
    /// </summary>
    [HideInInspector]
    public float rotationPushMultiplier = 7;

    [Header("Stage Levels")]
    [Tooltip("(Z POSITION HAS TO BE NEGATIVE) The offset position the camera has to reach when a stage level is finished ")]
    public Vector3 LvlCameraZoom;
    [Tooltip("Represents the delay between camera animation and arrow showing / crust falling")]
    public float stageStartDelay;

    [Tooltip("The duration of level loader animation for when is rotating")]
    public float llRotationAnimDuration;
    [Tooltip("The curve of level loader animation for when is rotating")]
    public AnimationCurve llRotationAnimCurve;

    [Tooltip("The duration of oppening up the crust form full fill to empty ")]
    public float stageCrustAnimDuration = 0.3f;

    #region Fill Donuts With Balls
    /// <summary>
    /// Hidden fields are left out of the default inspector but are still serialized. ApplyCohort
    /// overwrites all ten fields in this region from the cohort, including ballsFillSettings.
    /// </summary>
    [HideInInspector]
    public bool fillDonutsWithBalls = false;

    [HideInInspector]
    public int ballsPerCircle = 10;
    [HideInInspector]
    public int ballPerCircleAngleOffset = 3;
    [HideInInspector]
    public float ballFillSize = 0.3f;

    [HideInInspector]
    public float ballFillShrinkTime = 1;

    [HideInInspector]
    public float ballFillShrinkDelay = 0.5f;

    [HideInInspector]
    public float ballFillUpliftExplosion = 0.5f;
    [HideInInspector]
    public float ballFillExplosionMinForce = 1;
    [HideInInspector]
    public float ballFillExplosionMaxForce = 3;

    [Header("Fill Donuts With Balls")]
    [HideInInspector]
    public BallFillSetting[] ballsFillSettings;

    #endregion

    /// <summary>
    /// Only this flag is copied by ApplyCohort. The wave duration, size, alpha and curve below keep
    /// their asset values.
    /// </summary>
    [Header("Donut wave animation")]
    [HideInInspector]
    public bool useDonutWave = false;
    public float donutWaveDuration = 0.3f;
    public float donutWaveSize = 0.5f;
    [Range(0, 1)]
    public float donutWaveInitialAlpha = 0.7f;
    public AnimationCurve donutWaveCurve;

    /// <summary>
    /// As with the donut wave, ApplyCohort sets the flag but leaves the target wave duration, size,
    /// alpha and curve as stored in the asset.
    /// </summary>
    [Header("Hit target wave")]
    [HideInInspector]
    public bool useTargetDonutWave = false;
    public float targetWaveDuration = 0.15f;
    public float targetWaveSize = 1;
    [Range(0, 1)]
    public float targetWaveInitialAlpha = 0.7f;
    public AnimationCurve targetWaveCurve;
    public float type3VirbationDelay;
    [Space]
    public Vector3 finishConfettiOffset = new Vector3(0, -2, 0);

    [Header("Arrow wave")]
    public float arrowWaveDuration = 0.3f;
    public float arrowWaveSize = 0.5f;
    [Range(0, 1)]
    public float arrowWaveInitialAlpha = 0.7f;
    public Material arrowWaveMaterial;


    public AnimationCurve arrowWaveCurve;
    public Vector3 waveScaleModifier = Vector3.one;
    
    /// <summary>
    /// Private but serialized, so it is filled in the inspector. Within this class it is read only
    /// by GetHitMessage.
    /// </summary>
    [Space]
    [SerializeField]
    List<string> hitMessages;

    [HideInInspector]
    public bool displayCoins = true;

    /// <summary>
    /// Cap for the per-level score multiplier. The default of 10 only holds until ApplyCohort
    /// copies the cohort's value.
    /// </summary>
    [HideInInspector]
    public int voodooScoringMaxLevelMultiplier = 10;

    [HideInInspector]
    public float voodooScoreUIAnimationDelay = 1;

    [HideInInspector]
    public float hitPositionOffset = 2.9f;

    /// <summary>
    /// The default is negative, -2. ApplyCohort copies the cohort's value unchanged, sign included.
    /// </summary>
    [HideInInspector]
    public float feverModeSubstractTime = -2;

    /// <summary>
    /// Both delays are replaced by the cohort's values in ApplyCohort.
    /// </summary>
    [HideInInspector]
    public float gameOverDeathDelay = 1;

    [HideInInspector]
    public float levelWinDelay = 1;

    /// <summary>
    /// The number of targets between one message to appear on screen
    /// </summary>
    public int hitYTargets;
    /// <summary>
    /// The time the hit message is on screen
    /// </summary>
    public float hitXSeconds;
    /// <summary>
    /// The time between a message disappears and the time the next message appears
    /// </summary>
    public float hitZDelay;

    /// <summary>
    /// Both number flags come from the cohort once ApplyCohort has run.
    /// </summary>
    [HideInInspector]
    public bool dontUseDonutNumber;

    [HideInInspector]
    public bool useInnerNumber;

    [HideInInspector]
    public GameObject weaponPrefab;

    /// <summary>
    /// The crust identifying layer is the layer that doesn't rotatate with the others.
    /// This is the first layer that contains only crust in all worlds. This is also used for hitting targets in that level, camera offset animation
    /// </summary>
    [HideInInspector]
    public int crustIdentifyingLayer;
    /// <summary>
    /// The number of crust layers in Main Endless. This helps with the ID of the current variation of the crust layer
    /// </summary>
    [HideInInspector]
    public int endlessCrustLayerRepeat;

    /// <summary>
    /// Fear layer effect
    /// </summary>
    [HideInInspector]
    public bool useOnFireVigniete;

    /// <summary>
    /// Start fever flash
    /// </summary>
    [HideInInspector]
    public bool useFeverOffFlash;

    /// <summary>
    /// Use bubble sizing effect for deaths
    /// </summary>
    [HideInInspector]
    public bool useChunkAnims;

    /// <summary>
    /// If voodoo scoring is used. This mode will also display a score on the UI
    /// </summary>
    [HideInInspector]
    public bool useVoodooScoring;

    /// <summary>
    /// If voodoo scoring is enabled and this is true then for every level the player makes in endless mode the multiplier will increase till the max multilier is reached
    /// </summary>
    [HideInInspector]
    public bool voodooScoringScoreMultiplyByLevel;

    /// <summary>
    /// Determines wether the player's progress will be saved on each layer passed or only were you quit the app
    /// </summary>
    [HideInInspector]
    public bool saveVoodooScoringOnFinishLevel;

    /// <summary>
    /// Usses stage levels for main endless mode
    /// </summary>
    [HideInInspector]
    public bool useModes;

    [HideInInspector]
    public bool useMainEndless;

    [HideInInspector]
    public float addedDonutHeight;

    [HideInInspector]
    public int typeThreeFeverHits;

    /// <summary>
    /// ApplyCohort assigns the cohort's list reference, so adding or removing items through either
    /// object changes the same list.
    /// </summary>
    [HideInInspector]
    public List<TypeFourPosAndRot> typeFourFeverPosRot;

    /// <summary>
    /// The chance to make the slice bubble fly out of the level while loosing
    /// </summary>
    [HideInInspector]
    public float insideFinishLayerTubeChance;

    /// <summary>
    /// The level loader wil stop all animation while shooting (useful if the pause breaks you level loader) 
    /// </summary>
    [HideInInspector]
    public bool stopAnimOnShoot;

    /// <summary>
    /// The stack push, arrow and jolt values, including both curves, are all overwritten by
    /// ApplyCohort.
    /// </summary>
    [HideInInspector]
    public float stackPushTime;
    [HideInInspector]
    public float stackPushForce;
    [HideInInspector]
    public float arrowHitForce;
    [HideInInspector]
    public float arrowShootTime;
    [HideInInspector]
    public AnimationCurve arrowShootCurve;
    [HideInInspector]
    public float joltOffset;
    [HideInInspector]
    public float joltTime;
    [HideInInspector]
    public AnimationCurve joltCurve;

    [Header("3D Nb Of donuts")]
    [HideInInspector]
    public Vector3 donutNbOffset = Vector3.zero;

    [HideInInspector]
    public float donutNbRotation = 0;

    /// <summary>
    /// None of the donut mesh values in this group or the inner donut group are touched by
    /// ApplyCohort, so they come only from the asset.
    /// </summary>
    [Space]
    [Header("Donut Settings")]
    [Range(0, 7)]
    public float height;
    [Range(0, 7)]
    public float radius;
    [Range(0, 7)]
    public float innerRadius;
    [Range(0, 1)]
    public float filletRadius;
    [Range(0, 1)]
    public float innerFilletRadius;
    [Range(0, 1)]
    public float sliceFilletRadius;
    /// <summary>
    /// This range starts at 0, while the fillet segment counts below start at 1.
    /// </summary>
    [Range(0,64)]
    public int radiusSegments;
    [Range(1, 32)]
    public int filletSegments;
    [Range(1, 32)]
    public int sliceFilletSegments;
    [Range(1, 32)]
    public int innerFilletSegments;


    [Header("Inner Donut Settings")]
    [Range(0, 7)]
    public float idRadius;
    [Range(0, 7)]
    public float idInnerRadius;

    [Header("CrossPromotion")]
    public CrossPromotionDesign[] crossPromotionDesign;

    /// <summary>
    /// ApplyCohort reads only the android pair of leaderboard ids. It copies them into
    /// mainEndlessLdb and topPlayersLdb.
    /// </summary>
    public string iosMainEndlessLdb;
    public string iosTopPlayersLdb;

    public string androidMainEndlessLdb;
    public string androidTopPlayersLdb;

    /// <summary>
    /// Filled by ApplyCohort from androidMainEndlessLdb, and topPlayersLdb from
    /// androidTopPlayersLdb. The copy happens before the null check, so it still runs when the
    /// cohort is null.
    /// </summary>
    [HideInInspector]
    public string mainEndlessLdb;
    [HideInInspector]
    public string topPlayersLdb;

    /// <summary>
    /// This is for generating the coins logic
    /// </summary>
    [HideInInspector]
    public bool generateCoins;

    public int playerDeathExplosionForce = 100;
    public int finishExplodeForce = 100;

    public bool vibrationGame;

    /// <summary>
    /// Default star thresholds rise from 10 to 20 to 30. No code here changes them.
    /// </summary>
    [Header("Main Endless settings")]
    public int endlessFirstStar = 10;
    public int endlessSecondStar = 20;
    public int endlessThirdStar = 30;

    [HideInInspector]
    public GameLevelRestart gameLevelRestartType;

    /// <summary>
    /// Like other initializers, these lists only seed a new asset. The serialized lists win
    /// afterwards.
    /// </summary>
    public List<string> countriesToExcludeCP = new List<string> { "US", "CA" };

    public List<string> statesNotToDisplayCP = new List<string> { "AZ", "AR", "CT", "DE", "FL", "LA", "MD", "MT", "SC", "SD", "TN" };

    /// <summary>
    /// The default of 35 is replaced by the cohort's value in ApplyCohort.
    /// </summary>
    [HideInInspector]
    public int crossPromotionMinGamesToDisplay = 35;

    [Space(20)]
    [Header("Other")]
    /// <summary>
    /// Min games played to dysplay modes hint
    /// </summary>
    [Tooltip("Minimum games to display Play modes hint")]
    public int minGamesToDisplayModesHint = 4;
    /// <summary>
    /// Min games played to dysplay modes hint
    /// </summary>
    [Tooltip("Minimum games to display Endless modes hint")]
    public int minGamesToDisplayEndlessHint = 5;

    [Tooltip("Minimum games played to display crosspromotion gifs")]
    public int nativeReviewPopupLevelToDisplay = 4;

    public int continueFromCheckpointMinScore = 1;

    public int show75ProgressIfLayers = 10;

    /// <summary>
    /// All four lightning values are copied from the cohort by ApplyCohort.
    /// </summary>
    [HideInInspector]
    public bool generateFloatLightning;

    [HideInInspector]
    public int floatLightningFreq;

    [HideInInspector]
    public float floatLightingChance;

    [HideInInspector]
    public int floatLightningMax;

    /// <summary>
    /// HasPaceFever reads useTwoFevers, mainFeverInfo and secondFeverInfo. ApplyCohort sets all
    /// three together.
    /// </summary>
    [Space(20)]
    [Header("OnFirePrgress")]
    [HideInInspector]
    public bool useTwoFevers = false;
    [HideInInspector]
    public FeverInfo mainFeverInfo;
    [HideInInspector]
    public FeverInfo secondFeverInfo;

    [HideInInspector]
    public float alternativeShootTime;
    [HideInInspector]
    public float altFireRangeMin;
    [HideInInspector]
    public float altFireRangeMax;
    [HideInInspector]
    public bool linearFireProgress;
    [HideInInspector]
    public float blinkPaceTime;
    [HideInInspector]
    public float blinkBeforeEndPercentage;
    [HideInInspector]
    public float invincibleTime;
    [HideInInspector]
    public float onFireEndDelay;

    /// <summary>
    /// This flag is not copied by ApplyCohort and keeps its asset value. The normal pace value and
    /// target count below are copied.
    /// </summary>
    [HideInInspector]
    public bool useNormalPacePerfect = false;
    [HideInInspector]
    public float normalPerfectPace = 3;
    [HideInInspector]
    public int normalPacePerfectMaxTargets = 3;
    [HideInInspector]
    public bool useHitSidePerfect = false;

    [HideInInspector]
    public float sidePerfectPace = 3;

    [HideInInspector]
    public int sidePerfectMaxTargets = 3;

    [HideInInspector]
    public bool useBackgroundImage = false;

    [HideInInspector]
    public EnvironmentSkin environmentSkin;

    /// <summary>
    /// ApplyCohort writes only playerTexture through this field. The rest of the skin keeps its
    /// asset values.
    /// </summary>
    [Tooltip("This is the default player skin")]
    [HideInInspector]
    public PlayerSkin playerSkin;

    [HideInInspector]
    public bool useFog;

    [HideInInspector]
    public bool timeBasedLevels;

    [HideInInspector]
    public bool useVibration = false;
    [HideInInspector]
    public VirbrationTypes vibrationType;

    [HideInInspector]
    public bool useVigniete = false;

    [HideInInspector]
    public World mainEndlessWorld;
    [HideInInspector]
    public PlayerType mainEndlessPlayerType;

    /// <summary>
    /// ApplyCohort replaces these level fields with the cohort's references. IsStageGame compares
    /// mainEndlessLevels with stageEndlessLevels.
    /// </summary>
    [HideInInspector]
    public LevelStruct pureEndlessLevel;

    [HideInInspector]
    public List<LevelStruct> mainEndlessLevels;
    [HideInInspector]
    public RandomLevels randomLevels;

    [HideInInspector]
    public List<StageLevelStruct> stageEndlessLevels;
    [HideInInspector]
    public List<StageLevelStruct> randomStageEndlessLevels;
    [HideInInspector]
    public float stageDistanceFromCenter;

    /// <summary>
    /// ApplyCohort fills these three from the cohort's riskAndRewardLevel, riskAndRewardChance and
    /// riskAndRewardStep.
    /// </summary>
    [HideInInspector]
    public string endlessRRLevel;
    [HideInInspector]
    public float endlessRRPercentage;
    [HideInInspector]
    public int endlessRRStep;

    [HideInInspector]
    public Vector3 levelLoaderSpacing;

    [HideInInspector]
    public Vector3 levelLoaderLayersSpacing;

    [HideInInspector]
    public bool useProgressLine3D;

    /// <summary>
    /// The rigidbody mass and both drag values are copied from the cohort.
    /// </summary>
    [HideInInspector]
    public float rbMass;
    [HideInInspector]
    public float rbDrag;
    [HideInInspector]
    public float rbAngularDrag;

    /// <summary>
    /// The arrow position offset related to the player size
    /// </summary>
    [HideInInspector]
    public float arrowPosOffset;

    /// <summary>
    ///  Initial Arrow rotation
    /// </summary>
    [HideInInspector]
    public float arrowRotation;

    [HideInInspector]
    public bool useRandomLayerRotation;

    [HideInInspector]
    public bool useCanonVisual = false;

    [HideInInspector]
    public AudioClip shootSound;

    [HideInInspector]
    public AudioClip dieSound;

    [HideInInspector]
    public float maxTimeLevelDuration;

    [HideInInspector]
    public int easyAndPickupThresholdLVL;

    /// <summary>
    /// The repeat flags and counts for easy and pickup levels are each overwritten by ApplyCohort.
    /// </summary>
    [HideInInspector]
    public bool repeatEasy;
    [HideInInspector]
    public int repeatEasyTimes;

    /// <summary>
    /// The times the player dies on easy level until he is redirected to play a pickup level
    /// </summary>
    [HideInInspector]
    public int easyRestartDieCount;

    /// <summary>
    /// The hours to wait until plays the pickup level
    /// </summary>
    [HideInInspector]
    public double pickupWaitHours;

    [HideInInspector]
    public bool repeatPickup;
    [HideInInspector]
    public int repeatPickupTimes;

    [HideInInspector]
    public bool useFallStack = false;
    /// <summary>
    /// Not hidden and not touched by ApplyCohort, so it is set only in the inspector.
    /// </summary>
    public float UIiPhXOffset;

    [HideInInspector]
    public bool useHoldInput;

    [HideInInspector]
    public float holdInputRate;

    [HideInInspector]
    public bool generateCoinsOnCrust;

    /// <summary>
    /// All four interstitial values, the FS pair and the plain pair, are copied from the cohort.
    /// </summary>
    [HideInInspector]
    public float showInterstitialTimeFS;
    [HideInInspector]
    public int showInterstitialDeathFS;
    [HideInInspector]
    public float showInterstitialTime;
    [HideInInspector]
    public int showInterstitialDeath;

    #region Camera Settings
    [Space]
    [Header("Camera settings")]
    [Header("All blur and camera shake options can be found on PlyerManager -> MainCamera")]
    public CameraType cameraType;

    [Tooltip("This property is used only in Constant Speed movement type")]
    public float cameraSpeed = 1f;

    [Tooltip("This is used for Follow target Fixed, it will offset the camera a bit")]
    public Vector3 cameraFollowFixedOffset = Vector3.zero;

    [Tooltip("This parameter will block the camera to move to the other axis")]
    public bool blockOtherAxis = true;

    [Tooltip("This represents how much is 100% * speedOfPlayer represented by distance of the player.")]
    public float maxThreshold = 2f;

    [Tooltip("When the player exced the boundings, the camera will set the target further.")]
    public float offsetTarget = 0.2f;

    /// <summary>
    /// Set by ApplyCohort from one of two cohort camera positions, chosen by the screen's
    /// height-to-width ratio.
    /// </summary>
    [HideInInspector]
    public Vector3 cameraInitPosition;

    public AnimationCurve smoothAnimationCurve;
    [Tooltip("Camera zoom for iPhoneX")]
    public float iPhoeneXOrtho = 13;
    public float iPhoneXfieldOfViewOffset = 3.5f;
    /// <summary>
    /// ApplyCohort chooses the rotation by screen ratio, like cameraInitPosition. cameraFOV is
    /// copied whatever the ratio.
    /// </summary>
    [HideInInspector]
    public Vector3 cameraRotation = Vector3.zero;
    [HideInInspector]
    public float cameraFOV = 60;
    #endregion

    #region GameCenter
    [HideInInspector]
    public bool useGameCenter;
    #endregion
    #region IAP Settings
    [Space]
    [Header("IAP Settings")]
    public string removeAdsId;
    public string unlockAllLevelsId;
    #endregion
    #region Release Settings
    [Space(20)]
    [Header("Proto Links")]
    public string iosGameStorePage = "https://itunes.apple.com/es/app/id{ID}";
    [Space(30)]
    [Header("Release Links")]
    public string androidGameStorePage;
    public string iosProducerStorePage;
    public string androidProducerStorePage;
    public string checkOutGameMessage;
    public string facebookPage;
    public string facebookMessengerLink;
    public string instagramPage;
    public string newsletterLink;
    public string checkGamesLink;
    public string feedbackLink;
    #endregion

    public int androidLowendDeviceOS;
    public float androidWidthThreshold;
    /// <summary>
    /// The three android waits are whole numbers. The other pair are floats. ApplyCohort overwrites
    /// all five.
    /// </summary>
    [HideInInspector]
    public int androidLoadingScreenWaitTimeBelow6 = 8;
    [HideInInspector]
    public int androidLoadingScreenWaitTimeBelow6_7 = 6;
    [HideInInspector]
    public int androidLoadingScreenWaitTimeAbove7 = 4;
    [HideInInspector]
    public float loadingScreenWaitTimeBelow7 = 1;
    [HideInInspector]
    public float loadingScreenWaitTime7AndAbove = 1;

    /// <summary>
    /// Unlike radiusSegments, this range starts at 1.
    /// </summary>
    [Range(1, 64)]
    public int donutLowEndRadiusSegments;

    /// <summary>
    /// Determines if achievement offer will be shown in 3m from the start.
    /// </summary>
    [HideInInspector]
    public bool activeAchievements = true;

    //------------------------------------------- SHAPE SET

    [Space(15)]
    [Header("Shapes")]
    public List<ShapeDefine> shapesDefine;

    /// <summary>
    /// Finds a shape definition by exact name match, using a linear scan in list order.
    /// </summary>
    public ShapeDefine GetShapes(string _shapeName)
    {
        // foreach throws if shapesDefine is null, so the list must be assigned before this is
        // called.
        foreach (ShapeDefine shapeDefine in this.shapesDefine)
        {
            // String == is an ordinal, case-sensitive comparison. With duplicate names, the
            // earliest entry in the list wins.
            if (shapeDefine.ShapeName == _shapeName)
            {
                return shapeDefine;
            }
        }

        // Null means no shape has that name, so callers must check for it before use.
        return null;
    }

    /// <summary>
    /// Returns true if there is a pace fever in use.
    /// </summary>
    public bool HasPaceFever
    {
        get
        {
            // The second fever counts only when useTwoFevers is set. Example: main trigger not
            // Pace, second trigger Pace, useTwoFevers false gives false; set useTwoFevers true and
            // it gives true.
            return mainFeverInfo.feverTrigger == FeverTypeTriggers.Pace || (useTwoFevers && secondFeverInfo.feverTrigger == FeverTypeTriggers.Pace);
        }
    }

    /// <summary>
    /// Returns true if the game uses only stage levels.
    /// </summary>
    public bool IsStageGame
    {
        get
        {
            // Both lists must be assigned. Example: 0 main and 3 stage levels gives true. 2 main
            // and 3 stage gives false. 0 and 0 gives false.
            return mainEndlessLevels.Count == 0 && stageEndlessLevels.Count > 0;
        }
    }

    /// <summary>
    /// Copies a cohort's settings over this object's fields in place, so later reads see the
    /// cohort's values. The camera fields depend on Camera.main's pixel size. numberOfInitialLayers
    /// depends on GameManager.Instance.IsLowEndDevice(). Both must be available when this runs.
    /// </summary>
    public void ApplyCohort(CohortBase _cohort)
    {
        // These two assignments come before the null check, so even a null cohort leaves the
        // leaderboard ids set to the android values.
        mainEndlessLdb = androidMainEndlessLdb;
        topPlayersLdb = androidTopPlayersLdb;

        // On a null cohort the method logs an error and returns. Every field after this point
        // keeps its previous value.
        if (_cohort == null)
        {
            Debug.LogError("[GameSettings]Trying to apply a null cohort");
            return;
        }

        this.currentCohortName = _cohort.cohortName;
        // Lists and other reference-type values are assigned by reference, not copied. Later
        // changes through the cohort show up here too.
        this.mainEndlessLevels = _cohort.mainEndlessLevels;
        this.randomLevels = _cohort.randomLevels;
        this.mainEndlessWorld = _cohort.mainEndlessWorld;
        // Several targets differ in name from their cohort source, such as
        // mainEndlessPlayerMechanic feeding mainEndlessPlayerType. Match each pair by the code
        // when renaming.
        this.mainEndlessPlayerType = _cohort.mainEndlessPlayerMechanic;
        this.endlessRRLevel = _cohort.riskAndRewardLevel;
        this.endlessRRPercentage = _cohort.riskAndRewardChance;
        this.endlessRRStep = _cohort.riskAndRewardStep;
        this.playerSkin.playerTexture = _cohort.playerSkin;

        this.useVibration = _cohort.useVibration;
        this.vibrationType = _cohort.vibrationType;
        this.useVigniete = _cohort.useVigniete;
        this.levelLoaderSpacing = _cohort.levelLoaderPrefabSpacing;
        this.levelLoaderLayersSpacing = _cohort.levelLoaderLayersSpacing;
        this.useProgressLine3D = _cohort.useProgressLine3D;
        // Set from the default offset first so the tall-screen branch below can override it. If
        // this line moved after the branch, it would overwrite the tall-screen offset.
        this.cameraFollowFixedOffset = _cohort.cameraFollowFixedOffset;

        // The cast to float avoids integer division. Example: 2436 / 1125 gives about 2.17. 1920 /
        // 1080 gives about 1.78.
        float ratio = (float)Camera.main.pixelHeight / Camera.main.pixelWidth;

        // At 2.17 the second camera set is used, including its own follow offset. At 1.78 the else
        // branch runs. Landscape screens give ratios below 1 and also take the else branch.
        if(ratio >= 1.8f)
        {
            this.cameraInitPosition = _cohort.secondCameraPosition;
            this.cameraRotation = _cohort.secondCameraRotation;
            this.cameraFollowFixedOffset = _cohort.secondCameraFollowFixedOffset;
        }
        else
        {
            // This branch leaves cameraFollowFixedOffset at the value copied above from
            // _cohort.cameraFollowFixedOffset.
            this.cameraInitPosition = _cohort.initialCameraPosition;
            this.cameraRotation = _cohort.cameraRotation;

        }
        this.cameraFOV = _cohort.cameraFOV;

        // The coin frequency and offset fields are declared near the end of the class. Their
        // defaults are 2, 3 and zero.
        this.coinMinLayerFreq = _cohort.coinMinLayerFreq;
        this.coinMaxLayerFreq = _cohort.coinMaxLayerFreq;
        this.coinOffset = _cohort.coinOffset;
        this.rbMass = _cohort.rbMass;
        this.rbDrag = _cohort.rbDrag;
        this.rbAngularDrag = _cohort.rbAngularDrag;
        this.arrowPosOffset = _cohort.arrowPosOffset;
        this.arrowRotation = _cohort.arrowRotation;

        this.stopAnimOnShoot = _cohort.stopAnimOnShoot;
        this.gameOverDeathDelay = _cohort.gameOverDeathDelay;
        this.levelWinDelay = _cohort.levelWinDelay;
        this.stackPushTime = _cohort.stackPushTime;
        this.stackPushForce = _cohort.stackPushForce;
        this.arrowHitForce = _cohort.arrowHitForce;
        this.arrowShootTime = _cohort.arrowShootTime;
        this.arrowShootCurve = _cohort.arrowShootCurve;
        this.joltOffset = _cohort.joltOffset;
        this.joltTime = _cohort.joltTime;
        this.joltCurve = _cohort.joltCurve;
        this.donutNbOffset = _cohort.donutNbOffset;
        this.donutNbRotation = _cohort.donutNbRotation;

        this.alternativeShootTime = _cohort.alternativeShootTime;
        this.altFireRangeMin = _cohort.altFireRangeMin;
        this.altFireRangeMax = _cohort.altFireRangeMax;
        this.linearFireProgress = _cohort.linearFireProgress;
        this.blinkPaceTime = _cohort.blinkPaceTime;
        this.blinkBeforeEndPercentage = _cohort.blinkBeforeEndPercentage;
        this.invincibleTime = _cohort.invincibleTime;
        this.onFireEndDelay = _cohort.onFireEndDelay;
        this.insideFinishLayerTubeChance = _cohort.insideFinishLayerTubeChance;
        this.feverModeSubstractTime = _cohort.feverModeSubstractTime;

        this.timeBasedLevels = _cohort.timeBasedLevels;
        this.easyAndPickupThresholdLVL = _cohort.easyAndPickupThresholdLVL;
        this.pickupWaitHours = _cohort.pickupWaitHours;
        this.easyRestartDieCount = _cohort.easyRestartDieCount;
        // Picks the cohort's low-end layer count when the device counts as low end, and the normal
        // count otherwise.
        this.numberOfInitialLayers = GameManager.Instance.IsLowEndDevice() ? _cohort.numberOfInitialLayersLowerDevices : _cohort.numberOfInitialLayers;
        this.addLayerundeFinishPerc = _cohort.addLayerundeFinishPerc;
        this.useFog = _cohort.useFog;

        this.maxTimeLevelDuration = _cohort.maxTimeLevelDuration;

        this.repeatEasy = _cohort.repeatEasy;
        this.repeatEasyTimes = _cohort.repeatEasyTimes;

        this.repeatPickup = _cohort.repeatPickup;
        this.repeatPickupTimes = _cohort.repeatPickupTimes;

        this.addedDonutHeight = _cohort.addedDonutHeight;

        this.useVoodooScoring = _cohort.useVoodooScoring;
        // The source field name carries a different prefix from the target name.
        this.saveVoodooScoringOnFinishLevel = _cohort.closeAppSaveVoodooScoringOnFinishLevel;
        this.voodooScoringScoreMultiplyByLevel = _cohort.useVoodooScoringScoreMultiplyByLevel;
        this.voodooScoringMaxLevelMultiplier = _cohort.voodooScoringMaxLevelMultiplier;
        this.voodooScoreUIAnimationDelay = _cohort.voodooScoreUIAnimationDelay;

        this.useHitSidePerfect = _cohort.useHitSidePerfect;
        this.sidePerfectPace = _cohort.sidePerfectPace;
        this.sidePerfectMaxTargets = _cohort.sidePerfectMaxTargets;
        this.normalPerfectPace = _cohort.normalPerfectPace;
        this.normalPacePerfectMaxTargets = _cohort.normalPacePerfectMaxTargets;
        this.displayCoins = _cohort.displayCoins;

        this.rotationPushMultiplier = _cohort.rotationPushMultiplier;
        this.typeThreeFeverHits = _cohort.typeThreeFeverHits;

        this.generateCoins = _cohort.generateCoins;

        this.typeFourFeverPosRot = _cohort.typeFourFeverPosRot;

        this.useDonutWave = _cohort.useDonutWave;
        this.useTargetDonutWave = _cohort.useTargetDonutWave;

        this.useChunkAnims = _cohort.useChunkAnims;
        this.useOnFireVigniete = _cohort.useOnFireVigniete;
        this.useFeverOffFlash = _cohort.useFeverOffFlash;
        
        this.useTwoFevers = _cohort.useTwoFevers;
        // HasPaceFever's result changes here, because the fever infos and useTwoFevers are
        // replaced together.
        this.mainFeverInfo = _cohort.mainFeverInfo;
        this.secondFeverInfo = _cohort.secondFeverInfo;

        this.generateFloatLightning = _cohort.generateFloatLightning;
        this.floatLightningFreq = _cohort.floatLightningFreq;
        this.floatLightingChance = _cohort.floatLightingChance;
        this.floatLightningMax = _cohort.floatLightningMax;

        // Replacing stageEndlessLevels here, and mainEndlessLevels earlier, can change what
        // IsStageGame returns.
        this.stageEndlessLevels = _cohort.stageEndlessLevels;
        this.gameLevelRestartType = _cohort.gameLevelRestartType;
        this.useRandomLayerRotation = _cohort.useRandomLayerRotation;
        this.randomStageEndlessLevels = _cohort.randomStageEndlessLevels;
        this.stageDistanceFromCenter = _cohort.stageDistanceFromCenter;

        this.fillDonutsWithBalls = _cohort.fillDonutsWithBalls;
        this.hitPositionOffset = _cohort.hitPositionOffset;
        this.weaponPrefab = _cohort.weaponPrefab;
        this.useFallStack = _cohort.useFallStack;
        this.useHoldInput = _cohort.useHoldInput;
        this.holdInputRate = _cohort.holdInputRate;

        this.generateCoinsOnCrust = _cohort.generateCoinsOnCrust;
        this.endlessCrustLayerRepeat = _cohort.endlessCrustLayerRepeat;
        this.crustIdentifyingLayer = _cohort.crustIdentifyingLayer;

        this.ballFillUpliftExplosion = _cohort.ballFillUpliftExplosion;
        this.ballFillExplosionMinForce = _cohort.ballFillExplosionMinForce;
        this.ballFillExplosionMaxForce = _cohort.ballFillExplosionMaxForce;
        this.ballFillSize = _cohort.ballFillSize;
        this.ballsFillSettings = _cohort.ballsFillSettings;
        this.ballsPerCircle = _cohort.ballsPerCircle;
        this.ballPerCircleAngleOffset = _cohort.ballPerCircleAngleOffset;
        this.ballFillShrinkTime = _cohort.ballFillShrinkTime;
        this.ballFillShrinkDelay = _cohort.ballFillShrinkDelay;

        this.useBackgroundImage = _cohort.useBackgroundImage;

        this.shootSound = _cohort.shootSound;
        this.dieSound = _cohort.dieSound;

        this.useCanonVisual = _cohort.useCanonVisual;

        this.dontUseDonutNumber = _cohort.dontUseDonutNumber;
        this.useInnerNumber = _cohort.useInnerNumber;

        this.pureEndlessLevel = _cohort.pureEndlessLevel;

        this.useModes = _cohort.useModes;
        this.useMainEndless = _cohort.useMainEndless;

        this.showInterstitialTimeFS = _cohort.showInterstitialTimeFS;
        this.showInterstitialDeathFS = _cohort.showInterstitialDeathFS;
        this.showInterstitialTime = _cohort.showInterstitialTime;
        this.showInterstitialDeath = _cohort.showInterstitialDeath;

        this.displayInGameScore = _cohort.displayInGameScore;
        this.activeAchievements = _cohort.activeAchievements;

        // The loading-screen waits are copied last, along with the cross promotion minimum.
        this.loadingScreenWaitTimeBelow7 = _cohort.loadingScreenWaitTimeBelow7;
        this.loadingScreenWaitTime7AndAbove = _cohort.loadingScreenWaitTime7AndAbove;
        this.androidLoadingScreenWaitTimeBelow6 = _cohort.androidLoadingScreenWaitTimeBelow6;
        this.androidLoadingScreenWaitTimeBelow6_7 = _cohort.androidLoadingScreenWaitTimeBelow6_7;
        this.androidLoadingScreenWaitTimeAbove7 = _cohort.androidLoadingScreenWaitTimeAbove7;
        this.crossPromotionMinGamesToDisplay = _cohort.crossPromotionMinGamesToDisplay;
    }

    /// <summary>
    /// The default of 3 holds until ApplyCohort picks the cohort's normal or low-end count.
    /// </summary>
    [HideInInspector]
    public int numberOfInitialLayers = 3;

    /// <summary>
    /// These four currency amounts are not copied by ApplyCohort and keep their asset values.
    /// </summary>
    [HideInInspector]
    public int levelFinishedBonusCurrency = 100;
    [HideInInspector]
    public int freeGiftCurrencyFirstGiftOpened = 60;
    [HideInInspector]
    public int currencyToBuyPlayerSkin = 120;
    [HideInInspector]
    public int freeGiftCurrency = 30;
    /// <summary>
    /// Copied from the cohort's field of the same name. The default is 80.
    /// </summary>
    [HideInInspector]
    public int addLayerundeFinishPerc = 80;

    /// <summary>
    /// The min and max layer frequencies default to 2 and 3. ApplyCohort overwrites both.
    /// </summary>
    [HideInInspector]
    public int coinMinLayerFreq = 2;
    [HideInInspector]
    public int coinMaxLayerFreq = 3;
    [HideInInspector]
    public Vector3 coinOffset = Vector3.zero;

    /// <summary>
    /// ApplyCohort replaces this default true with the cohort's displayInGameScore.
    /// </summary>
    [HideInInspector]
    public bool displayInGameScore = true;

    /// <summary>
    /// Returns one hit message at random, or an empty string when none are set.
    /// </summary>
    public string GetHitMessage()
    {
        // Guards against Random.Range(0, 0) and an out-of-range index on an empty list. A null
        // list would still throw here on Count.
        if (hitMessages.Count == 0)
        {
            return string.Empty;
        }

        // The integer overload of Random.Range excludes the upper bound. With 3 messages the index
        // is 0, 1 or 2, so every message can be picked and the index stays in range.
        return hitMessages[UnityEngine.Random.Range(0, hitMessages.Count)];
    }
}

/// <summary>
/// A serializable shape entry. It maps layer ids through its list of ShapeLayerDefine pairs.
/// </summary>
[System.Serializable]
public class ShapeDefine
{
    /// <summary>
    /// The key that GetShapes matches exactly against its argument.
    /// </summary>
    public string ShapeName;
    public List<ShapeLayerDefine> shapes;

    /// <summary>
    /// Returns the replacement layer for a base layer id, or the id itself when nothing maps it.
    /// Example: with one pair baseLayer 2 to shapeLayer 5, GetReplaceLayer(2) gives 5 and
    /// GetReplaceLayer(3) gives 3.
    /// </summary>
    public int GetReplaceLayer(int _layerId)
    {
        // Scans in list order and stops at the first matching baseLayer, so later duplicates are
        // ignored. A null shapes list throws here.
        foreach (ShapeLayerDefine shapeLayerDefine in this.shapes)
        {
            if (shapeLayerDefine.baseLayer == _layerId)
            {
                return shapeLayerDefine.shapeLayer;
            }
        }

        // An unmapped id is passed through unchanged, so callers can use the result without a
        // not-found check.
        return _layerId;
    }
}
