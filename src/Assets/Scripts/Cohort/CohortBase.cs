/*
 * Wraps a serialized CohortInfo reference and exposes its tuning values as properties, grouped
 * under section comments by game area: meta, level, interstitial, physics, animation, score, fever
 * UI, level loading, generators and camera. Every property reads cohortRef at the moment it is
 * called, so nothing is cached, and assigning a different CohortInfo changes every result at once.
 * Only the camera properties have setters, and they write straight back into cohortRef. All other
 * values can only be changed through the CohortInfo itself. The file also declares RandomLevels, a
 * serializable bundle of endless level entries and two level-name strings.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// System.Serializable lets Unity store this class as a field of another serialized object; only
/// cohortRef is saved, because Unity does not serialize C# properties.
/// </summary>
[System.Serializable]
public class CohortBase {

    #region - EDITOR FIELDS -

    /// <summary>
    /// The single backing source for every property below; SerializeField lets it be assigned in
    /// the Inspector while staying private, so other code has to read through the properties.
    /// </summary>
    [SerializeField]
    private CohortInfo cohortRef;

	#endregion

	#region - PUBLIC FIELDS -

    // Meta
    public string cohortName { get { return cohortRef.cohortName; } }
    public bool isAvailable { get { return cohortRef.isAvailable; } }
    public bool useGameCenter { get { return cohortRef.useGameCenter; } }
    public bool useHoldInput { get { return cohortRef.useHoldInput; } }
    public bool displayInGameScore { get { return cohortRef.displayInGameScore; } }
    public bool activeAchievements { get { return cohortRef.activeAchievements; } }
    /// <summary>
    /// These two wait times are float, while the three android wait times below are int, so the
    /// android values can only hold whole numbers.
    /// </summary>
    public float loadingScreenWaitTimeBelow7 { get { return cohortRef.loadingScreenWaitTimeBelow7; } }
    public float loadingScreenWaitTime7AndAbove { get { return cohortRef.loadingScreenWaitTime7AndAbove; } }
    public int androidLoadingScreenWaitTimeBelow6 { get { return cohortRef.androidLoadingScreenWaitTimeBelow6; } }
    public int androidLoadingScreenWaitTimeBelow6_7 { get { return cohortRef.androidLoadingScreenWaitTimeBelow6_7; } }
    public int androidLoadingScreenWaitTimeAbove7 { get { return cohortRef.androidLoadingScreenWaitTimeAbove7; } }
    public int crossPromotionMinGamesToDisplay { get { return cohortRef.crossPromotionMinGamesToDisplay; } }
	public float holdInputRate { get { return cohortRef.holdInputRate; } }

    // Level
    public bool generateCoinsOnCrust { get { return cohortRef.generateCoinsOnCrust; } }
    public int crustIdentifyingLayer { get { return cohortRef.crustIdentifyingLayer; } }
    public int endlessCrustLayerRepeat { get { return cohortRef.endlessCrustLayerRepeat; } }
	/// <summary>
	/// The flags in this group are independent booleans and nothing here makes them exclusive, so
	/// combinations such as useDonutWave and useTargetDonutWave both true are passed on exactly as
	/// stored.
	/// </summary>
	public bool useTargetDonutWave { get { return cohortRef.useTargetDonutWave; } }
    public bool useDonutWave { get { return cohortRef.useDonutWave; }}
    public bool useRandomLayerRotation { get { return cohortRef.useRandomLayerRotation; } }
    public bool fillDonutsWithBalls { get { return cohortRef.fillDonutsWithBalls; } }
    public bool useCanonVisual { get { return cohortRef.useCanonVisual; } }
    public bool useBackgroundImage { get { return cohortRef.useBackgroundImage; } }
    public bool useModes { get { return cohortRef.useModes; } }
    public bool useMainEndless { get { return cohortRef.useMainEndless; } }

    
    
    
    
    // Interstitial
    public float showInterstitialTimeFS { get { return cohortRef.showInterstitialTimeFS; } }
    public int showInterstitialDeathFS { get { return cohortRef.showInterstitialDeathFS; } }
    public float showInterstitialTime { get { return cohortRef.showInterstitialTime; } }
    public int showInterstitialDeath { get { return cohortRef.showInterstitialDeath; } }
    
	// LayerHandling
	public float addedDonutHeight { get { return cohortRef.addedDonutHeight; } }
    public int numberOfInitialLayers { get { return cohortRef.numberOfInitialLayers; } }
    public int numberOfInitialLayersLowerDevices { get { return cohortRef.numberOfInitialLayersLowerDevices; } }
    public bool stopAnimOnShoot { get { return cohortRef.stopAnimOnShoot; } }
    public bool displayCoins { get { return cohortRef.displayCoins; } }

    public bool useChunkAnims { get { return cohortRef.useChunkAnims; } }
    /// <summary>
    /// Unity object references such as AudioClip and GameObject come back as the same object
    /// cohortRef holds, not a copy.
    /// </summary>
    public AudioClip shootSound { get { return cohortRef.shootSound; } }
    public bool useFallStack { get { return cohortRef.useFallStack; } }
    public AudioClip dieSound { get { return cohortRef.dieSound; } }
    public GameLevelRestart gameLevelRestartType { get { return cohortRef.gameLevelRestartType; } }
    
    // CanonShooting
    public GameObject weaponPrefab { get { return cohortRef.weaponPrefab; } }
    public float hitPositionOffset { get { return cohortRef.hitPositionOffset; } }
    
    // HoleHandling
    public float insideFinishLayerTubeChance { get { return cohortRef.insideFinishLayerTubeChance; } }
    public float gameOverDeathDelay { get { return cohortRef.gameOverDeathDelay; } }
    public float levelWinDelay { get { return cohortRef.levelWinDelay; } }
    

    // Physics
    public float stackPushTime { get { return cohortRef.stackPushTime; } }
    public float stackPushForce { get { return cohortRef.stackPushForce; } }
    public float arrowHitForce { get { return cohortRef.arrowHitForce; } }
	public float rotationPushMultiplier { get { return cohortRef.rotationPushMultiplier; } }
    
    // Animation
    public float arrowShootTime { get { return cohortRef.arrowShootTime; } }
    /// <summary>
    /// AnimationCurve is a class, so this returns the curve object stored in cohortRef; calling a
    /// modifying method such as AddKey on it changes the configured curve for every later reader,
    /// and the same holds for joltCurve.
    /// </summary>
    public AnimationCurve arrowShootCurve { get { return cohortRef.arrowShootCurve; } }
    public float joltOffset { get { return cohortRef.joltOffset; } }
    public float joltTime { get { return cohortRef.joltTime; } }
    public AnimationCurve joltCurve { get { return cohortRef.joltCurve; } }
    /// <summary>
    /// The array itself is returned, not a copy, so assigning an element through this property
    /// changes cohortRef's data for every later caller.
    /// </summary>
    public BallFillSetting[] ballsFillSettings { get { return cohortRef.ballsFillSettings; } }
    public int ballsPerCircle { get { return cohortRef.ballsPerCircle; } }
    public int ballPerCircleAngleOffset { get { return cohortRef.ballPerCircleAngleOffset; } }
    public float ballFillSize { get { return cohortRef.ballFillSize; } }
    public float ballFillShrinkTime { get { return cohortRef.ballFillShrinkTime; } }
    public float ballFillShrinkDelay { get { return cohortRef.ballFillShrinkDelay; } }
    public float ballFillUpliftExplosion { get { return cohortRef.ballFillUpliftExplosion; } }
    public float ballFillExplosionMinForce { get { return cohortRef.ballFillExplosionMinForce; } }
    public float ballFillExplosionMaxForce { get { return cohortRef.ballFillExplosionMaxForce; } }
    

    // Score
    public bool useVoodooScoring { get { return cohortRef.useVoodooScoring; } }
    public bool useVoodooScoringScoreMultiplyByLevel { get { return cohortRef.useVoodooScoringScoreMultiplyByLevel; } }
    public bool closeAppSaveVoodooScoringOnFinishLevel { get { return cohortRef.closeAppSaveVoodooScoringOnFinishLevel; } }  
    public int voodooScoringMaxLevelMultiplier { get { return cohortRef.voodooScoringMaxLevelMultiplier; } }
    public float voodooScoreUIAnimationDelay { get { return cohortRef.voodooScoreUIAnimationDelay; } }
    
    
    // Layer Base
    public bool dontUseDonutNumber { get { return cohortRef.dontUseDonutNumber; } }
    public bool useInnerNumber { get { return cohortRef.useInnerNumber; } }
    /// <summary>
    /// Vector3 is a struct, so callers receive a copy; changing the copy's components has no effect
    /// on cohortRef.
    /// </summary>
    public Vector3 donutNbOffset { get { return cohortRef.donutNbOffset; } }
    public float donutNbRotation { get { return cohortRef.donutNbRotation; } }

    // Player UI
    public bool useOnFireVigniete { get { return cohortRef.useOnFireVigniete; } }
    public bool useFeverOffFlash { get { return cohortRef.useFeverOffFlash; } }
    public bool useTwoFevers { get { return cohortRef.useTwoFevers; } }
    public FeverInfo mainFeverInfo { get { return cohortRef.mainFeverInfo; } }
    public FeverInfo secondFeverInfo { get { return cohortRef.secondFeverInfo; } }
    public float feverModeSubstractTime { get { return cohortRef.feverModeSubstractTime; } }
    public int addLayerundeFinishPerc { get { return cohortRef.addLayerundeFinishPerc; } }
    public int typeThreeFeverHits { get { return cohortRef.typeThreeFeverHits; } }
    /// <summary>
    /// Returns the live List from cohortRef; adding, removing or replacing entries changes the
    /// stored configuration.
    /// </summary>
    public List<TypeFourPosAndRot> typeFourFeverPosRot { get { return cohortRef.typeFourFeverPosRot; } }
    public float alternativeShootTime { get { return cohortRef.alternativeShootTime; } }
    public float altFireRangeMin { get { return cohortRef.altFireRangeMin; } }
    public float altFireRangeMax { get { return cohortRef.altFireRangeMax; } }
    public bool linearFireProgress { get { return cohortRef.linearFireProgress; } }
    public float blinkPaceTime { get { return cohortRef.blinkPaceTime; } }
    public float blinkBeforeEndPercentage { get { return cohortRef.blinkBeforeEndPercentage; } }
    public float invincibleTime { get { return cohortRef.invincibleTime; } }
    public float onFireEndDelay { get { return cohortRef.onFireEndDelay; } }
    
    // HitPercentage
    public bool useHitSidePerfect { get { return cohortRef.useHitSidePerfect; } }
    public float sidePerfectPace { get { return cohortRef.sidePerfectPace; } }
    public int sidePerfectMaxTargets { get { return cohortRef.sidePerfectMaxTargets; } }
    public float normalPerfectPace { get { return cohortRef.normalPerfectPace; } }
    public int normalPacePerfectMaxTargets { get { return cohortRef.normalPacePerfectMaxTargets; } }
    
    // Level Loader
    public LevelStruct pureEndlessLevel { get { return cohortRef.pureEndlessLevel; } }
    public List<LevelStruct> mainEndlessLevels { get { return cohortRef.mainEndlessLevels; } }
	public RandomLevels randomLevels { get { return cohortRef.randomLevels; } }
    public float stageDistanceFromCenter { get { return cohortRef.stageDistanceFromCenter; } }
    /// <summary>
    /// The same live-list behavior applies to both stage level lists and to mainEndlessLevels
    /// above.
    /// </summary>
    public List<StageLevelStruct> stageEndlessLevels { get { return cohortRef.stageEndlessLevels; } }
    public List<StageLevelStruct> randomStageEndlessLevels { get { return cohortRef.randomStageEndlessLevels; } }
    public int easyAndPickupThresholdLVL { get { return cohortRef.easyAndPickupThresholdLVL; } }
    public int easyRestartDieCount { get { return cohortRef.easyRestartDieCount; } }
    /// <summary>
    /// Stored as double, unlike the other times in this class, which are float.
    /// </summary>
    public double pickupWaitHours { get { return cohortRef.pickupWaitHours; } }
    public bool repeatEasy { get { return cohortRef.repeatEasy; } }
    public int repeatEasyTimes { get { return cohortRef.repeatEasyTimes; } }
    public bool repeatPickup { get { return cohortRef.repeatPickup; } }
    public int repeatPickupTimes { get { return cohortRef.repeatPickupTimes; } }

    //EARTN
    public string riskAndRewardLevel { get { return cohortRef.riskAndRewardLevel; } }
    public float riskAndRewardChance { get { return cohortRef.riskAndRewardChance; } }
    public int riskAndRewardStep { get { return cohortRef.riskAndRewardStep; } }

    // CoinGenerator
    public float rbMass { get { return cohortRef.rbMass; } }
    public float rbDrag { get { return cohortRef.rbDrag; } }
    public float rbAngularDrag { get { return cohortRef.rbAngularDrag; } }
    public float arrowPosOffset { get { return cohortRef.arrowPosOffset; } }
    public float arrowRotation { get { return cohortRef.arrowRotation; } }
    public bool generateCoins { get { return cohortRef.generateCoins; } }
    /// <summary>
    /// The min and max pair is returned exactly as stored; nothing here clamps the two values or
    /// checks their order.
    /// </summary>
    public int coinMinLayerFreq { get { return cohortRef.coinMinLayerFreq; } }
    public int coinMaxLayerFreq { get { return cohortRef.coinMaxLayerFreq; } }
    public Vector3 coinOffset { get { return cohortRef.coinOffset; } }
    
    // LightningGenerator
    public bool generateFloatLightning { get { return cohortRef.generateFloatLightning; } }
    public int floatLightningMax { get { return cohortRef.floatLightningMax; } }
    public int floatLightningFreq { get { return cohortRef.floatLightningFreq; } }
    public float floatLightingChance { get { return cohortRef.floatLightingChance; } }

    // CHAOS JUNGLE
    public World mainEndlessWorld { get { return cohortRef.mainEndlessWorld; } }
    public PlayerType mainEndlessPlayerMechanic { get { return cohortRef.mainEndlessPlayerMechanic; } }
    public Sprite playerSkin { get { return cohortRef.playerSkin; } }
    public bool useFog { get { return cohortRef.useFog; } }
    public bool timeBasedLevels { get { return cohortRef.timeBasedLevels; } }
    public bool useVigniete { get { return cohortRef.useVigniete; } }
    public bool useVibration { get { return cohortRef.useVibration; } }
    public VirbrationTypes vibrationType { get { return cohortRef.vibrationType; } }
    public Vector3 levelLoaderPrefabSpacing { get { return cohortRef.levelLoaderPrefabSpacing; } }
    public Vector3 levelLoaderLayersSpacing { get { return cohortRef.levelLoaderLayersSpacing; } }
    public bool useProgressLine3D { get { return cohortRef.useProgressLine3D; } }

    public float maxTimeLevelDuration { get { return cohortRef.maxTimeLevelDuration; } }

    #region camera
    /// <summary>
    /// The camera properties are the only read-write ones here. A set assigns into cohortRef's
    /// field, so a later get returns the new value. Because these are Vector3 properties, writing
    /// one component in place, as in initialCameraPosition.x = 1, does not compile. Build a whole
    /// new vector and assign it instead, for example initialCameraPosition = new Vector3(1, p.y,
    /// p.z), where p is the current value.
    /// </summary>
    public Vector3 initialCameraPosition { get { return cohortRef.initialCameraPosition; } set { cohortRef.initialCameraPosition = value; } }
    public Vector3 cameraFollowFixedOffset { get { return cohortRef.cameraFollowFixedOffset; } set { cohortRef.cameraFollowFixedOffset = value; } }
    public Vector3 cameraRotation { get { return cohortRef.cameraRotation; } set { cohortRef.cameraRotation = value; } }
    public Vector3 secondCameraPosition { get { return cohortRef.secondCameraPosition; } set { cohortRef.secondCameraPosition = value; } }
    public Vector3 secondCameraFollowFixedOffset { get { return cohortRef.secondCameraFollowFixedOffset; } set { cohortRef.secondCameraFollowFixedOffset = value; } }
    public Vector3 secondCameraRotation { get { return cohortRef.secondCameraRotation; } set { cohortRef.secondCameraRotation = value; } }

    /// <summary>
    /// cameraFOV uses the same write-through pattern as the vectors above.
    /// </summary>
    public float cameraFOV { get { return cohortRef.cameraFOV; } set { cohortRef.cameraFOV = value; } }
    #endregion
    #endregion

    #region - PRIVATE FIELDS -

    #endregion
}

/// <summary>
/// Serializable group returned by CohortBase.randomLevels. It holds an array of endless level
/// entries and two level-name strings, which both default to "RestartLVL" and therefore match
/// unless serialized data sets them differently.
/// </summary>
[System.Serializable]
public class RandomLevels
{
    public EndlessLevelStruct[] randomEndlessLevels;
    [Tooltip("This will be played if the player plays more than alternativeLevelFrequency times")]
    public string easyRestartLVL = "RestartLVL";
    [Tooltip("This is the number of times the user have to lose random endless levels until he will play the alternative level")]
    public string easyPickupLVL = "RestartLVL";
}
