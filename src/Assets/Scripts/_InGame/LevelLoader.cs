/*
 * Builds a level as a stack of layer prefabs placed end to end along the one axis picked by the
 * World direction, then streams it: a batch is created at load, and on each layer change the front
 * entry leaves the tracked list while the next index from LevelData is instantiated. Level data is
 * parsed from JSON text assets, and in non-random restart mode the generated layer indexes of
 * endless-style data are saved in PlayerPrefs so a restart rebuilds the same layout. In stage
 * games several StageContainers sit on a circle around the loader, which rotates one stage angle
 * per stage. Handlers subscribed in Awake react to game events, and fields such as lastPosition,
 * layerCount, directionSetter and instantiatedObjects carry state between creation calls, so a
 * LoadLevel call must come before OnChangeLayer or CreateLayer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using ExtendedPrimitives;

public class LevelLoader : MonoBehaviour
{
    /// <summary>
    /// Prefab table indexed by the layer numbers found in level data; CreateLayer returns early
    /// when an index is not below Layers.Count.
    /// </summary>
    public List<LayerPrefab> Layers;

    [SerializeField]
    private LayerPrefab spacingPrefab;

    #region PRIVATE
    [Header("Design Parameters")]
    [Space()]
    public int distanceInFrontOfCharacter = 10;
    public int distanceBehindCharacter = 10;

    /// <summary>
    /// Added to the position of every layer after the first one created (layerCount &gt; 0), both
    /// in CreateLayer and SetFinishLayer.
    /// </summary>
    public Vector3 instantiateOffset = Vector3.zero;

    [HideInInspector]
    public Vector3 lastPosition = Vector3.one;

    public bool deleteBehindPlayer = true;
    #endregion


    #region Dev_Parameters
    [Header("Dev parameters")]
    [Space()]
    public Transform target;
    public EnvironmentSkin currentSkin;

    public Transform parentOfLayers;
    public Lava lavaPrefab;

    public World currentWorld;
    #endregion

    [SerializeField]
    private ScoreUpdater scoreUpdater;

    [SerializeField]
    private ParticleSystem onfirePs;

    // The list with prefabs that are instantiated
    private List<LayerPrefab> instantiatedObjects = new List<LayerPrefab>();

    /// <summary>
    /// Cursor into the level's layer sequence: passed to GetNextLevel and incremented only when a
    /// layer is actually created.
    /// </summary>
    [HideInInspector]
    public int layerCount;

    // Direction that the layers will be set
    private Vector3 directionSetter = new Vector3(1, 1, 1);
    // The current level
    [HideInInspector]
    public LevelData currentLevel;

    // Lava reference
    private Lava lavaObject;

    /// <summary>
    /// GetDistanceToFinish always sets this to 0.
    /// </summary>
    public float DistanceToFinish;
    /// <summary>
    /// Sum of LayerSize over every layer index in the level, computed by GetLayerSize;
    /// CheckProgression divides the newest layer's z position by it.
    /// </summary>
    public float LevelSize;

    /// <summary>
    /// Absolute Time.time value; once passed during play, the finish layer is placed whether or not
    /// the endless section has been reached.
    /// </summary>
    private float maxLevelTimer;
    /// <summary>
    /// Absolute deadline set in OnStartGame; OnChangeLevelTime adds feverModeSubstractTime to it on
    /// each perfect score.
    /// </summary>
    private float levelTimer;
    /// <summary>
    /// Set once a finish layer is placed by Update, so the timed finish is triggered only once per
    /// game start.
    /// </summary>
    private bool levelFinished;
    private bool useTimeBasedLevel;
    /// <summary>
    /// Index into Layers of the finish prefab, taken from LevelInfo in OnStartGame.
    /// </summary>
    private int finishLayer;
    /// <summary>
    /// Refreshed from LevelData on each layer change; the levelTimer finish only fires while this
    /// is true.
    /// </summary>
    private bool isInEndlessLayers;
    private bool isCrustLevel;

    public Vector3 spacingBetweenLayer = new Vector3(0, 0, 0);

    [HideInInspector]
    public float levelSize { get { return LevelSize; } }
    /// <summary>
    /// Total count of PillarCircle rings across all layers of the level, summed from each prefab's
    /// LayerController.layerCircles.
    /// </summary>
    public int layersCount;
    /// <summary>
    /// Each read advances retCrustCount first, so reads count down: after GetStartLayerController
    /// sets it to -1, the first read returns GetCrustNb(), the second GetCrustNb() - 1.
    /// </summary>
    public int CrustsCount
    {
        get
        {
            retCrustCount++;
            return currentLevel.GetCrustNb() - retCrustCount;
        }
    }

    /// <summary>
    /// Each read advances retCurrentRing; loads set it to -1, so the first read returns layersCount
    /// and each later read one less.
    /// </summary>
    public int CurrentRing
    {
        get
        {
            retCurrentRing++;
            return layersCount - retCurrentRing;
        }
    }
    /// <summary>
    /// Created on the first SetFinishLayer call and afterwards only moved and re-added to
    /// instantiatedObjects.
    /// </summary>
    private LayerPrefab finishLine;
    /// <summary>
    /// Crusts created by CreateLayer in order; currentCrustIndex walks through them as
    /// OnChangeCrust drops each one.
    /// </summary>
    private List<Crust> instantiatedCrusts = new List<Crust>();
    private Crust currentCrust;
    private int currentCrustIndex;
    private int retCrustCount;
    /// <summary>
    /// Set by the multi-stage LoadLevel before parsing so GetLevelDataFromString saves and reads
    /// the saved layout under this stage's key.
    /// </summary>
    private int readStageIndex;

    private LevelSettingController levelSettingController;

    /// <summary>
    /// Created once on the first multi-stage load and kept across later loads.
    /// </summary>
    private GameObject plate;
    private int retCurrentRing;

    /// <summary>
    /// One container per tower, ordered by angle; indexed by stage number in LoadStageLevel,
    /// StartRotationAnim and DropCrust.
    /// </summary>
    private List<StageContainer> stageContainerList = new List<StageContainer>();

    #region RING GENERATOR
    [Space()]
    [Header("Ring Generator Values")]
    [SerializeField]
    public string ringName;
    [SerializeField]
    public bool isInnerCirle;
    [SerializeField]
    public Material innerDieMaterial;
    [SerializeField]
    public Material innerWeakPointMaterial;
    [SerializeField]
    public Material innerPerfectMaterial;
    [SerializeField]
    public Material innerSidePerfectMaterial;
    [SerializeField]
    public Material dieMaterial;
    [SerializeField]
    public Material weakPointMaterial;
    [SerializeField]
    public Material perfectPointMaterial;
    [SerializeField]
    public Material sidePerfectMaterial;
    [SerializeField]
    public List<RingAngle> circleComposition;

    [Space()]
    [Header("Layer Generator Values")]
    [SerializeField]
    public string layerName;
    [SerializeField]
    public float distanceBetweenRing;
    [SerializeField]
    public bool randomRotation;
    [SerializeField]
    public List<RingElement> rings;
    #endregion

    #region LAYER FROM LAYERS GENERATOR
    [Space()]
    [Header("Layer From Layers Generator Values")]
    [SerializeField]
    public string llLayerName;
    [SerializeField]
    public float llDistanceBetweenLayers;
    [SerializeField]
    public bool llRandomRotation;
    [SerializeField]
    public List<LayerController> llLayers;
    [SerializeField]
    public List<GameObject> endLayer;

    #endregion

    #region PERFECT SIDE FROM LAYER GENERATOR
    [Space()]
    [Header("Generate Side Layer from Layer")]
    [SerializeField]
    public float sidePerfectAngle;
    [SerializeField]
    public LayerController sideLayerOrig;

    #endregion


    bool blink;
    float currentBlinkTime;
    /// <summary>
    /// Current transparency state; OnChangeInvincibility compares against it and
    /// CreateLayer/SetFinishLayer apply it to new layers.
    /// </summary>
    bool transp;

    /// <summary>
    /// 360 divided by the tower count, e.g. 4 towers give 90 degrees between containers and per
    /// rotation step.
    /// </summary>
    float stageAngle;

    /// <summary>
    /// layerCount value at which CreateLayer places the next coin; advanced by a random step after
    /// each placement.
    /// </summary>
    int nextStarInstantiate;
    /// <summary>
    /// Compared with layerCount + 1; advanced by floatLightningFreq each time it matches.
    /// </summary>
    int nextLightingInstantiate;
    /// <summary>
    /// Lightning objects spawned this level, capped by floatLightningMax.
    /// </summary>
    int lightiningInstanceCounter;

    GameObject progress50;
    GameObject progress75;

    LayerController currentLayerController;
    /// <summary>
    /// Only ever set to 0 here; since CheckLayersToInstantiate removes the front entry on each
    /// change, index 0 is the player's current layer.
    /// </summary>
    int currentLayerIndex = 0;

    /// <summary>
    /// Y rotation at the start and end of the stage rotation; UpdateStageRotation lerps between
    /// them.
    /// </summary>
    float startRot;
    float endRot;
    float stageRotStartTime;
    bool isStageRotating;
    int stageIndex;

    /// <summary>
    /// Registers every game event handler on the ActionsController singleton; parentOfLayers
    /// defaults to this transform until a load passes another parent.
    /// </summary>
    void Awake()
    {
        parentOfLayers = transform;
        levelSettingController = new LevelSettingController();
        ActionsController.Instance.onChangeSettings += OnChangeSettings;
        ActionsController.Instance.onChangeEnvironmentSkin += OnChangeEnvironmentSkin;
        ActionsController.Instance.onPlayerChanged += onPlayerChanged;
        ActionsController.Instance.onStartGame += OnStartGame;
        ActionsController.Instance.onGamePlayed += OnGameEnded;
        ActionsController.Instance.onChangeLayer += OnChangeLayer;
        ActionsController.Instance.onChangeInvincibility += OnChangeInvincibility;
        ActionsController.Instance.onInvincibilityBlink += OnInvicibilityBlink;
        ActionsController.Instance.onChangeTarget += OnChangeTarget;
        ActionsController.Instance.onPerfectScore += OnChangeLevelTime;
        ActionsController.Instance.onActivateFeverFour += OnActivateFeverFour;
        ActionsController.Instance.onChangeCrust += OnChangeCrust;
    }

    /// <summary>
    /// Moves the absolute level deadline by feverModeSubstractTime; its sign in settings decides
    /// whether the timed finish comes sooner or later. The fever info is not read.
    /// </summary>
    private void OnChangeLevelTime(FeverInfo feverType)
    {
        levelTimer += DesignData.Instance.Settings.feverModeSubstractTime;
    }

    /// <summary>
    /// On non-crust levels without the inner number, each target change lowers the displayed donut
    /// count by one, clamped at 0, and hides the counter once it reaches 0.
    /// </summary>
    private void OnChangeTarget(Transform newTarget)
    {
        if (!isCrustLevel)
        {
            if (!DesignData.Instance.Settings.useInnerNumber)
            {
                scoreUpdater.UpdateScore(Mathf.Max(0, scoreUpdater.score - 1), newTarget.position);
                if (scoreUpdater.score == 0)
                    scoreUpdater.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Restarts the blink timer for the invincibility blink.
    /// </summary>
    void OnInvicibilityBlink()
    {
        blink = true;
        currentBlinkTime = 0;
    }

    /// <summary>
    /// Leaving invincibility resets the session's fever shot count. Layer transparency changes only
    /// when the state actually flips, and the materials are updated only while no fever mode is
    /// active.
    /// </summary>
    void OnChangeInvincibility(bool isInv)
    {
        if (!isInv)
        {
            blink = false;
            GameManager.Instance.userData.currentSession.currentFeverShots = 0;
        }

        if (transp != isInv)
        {
            currentBlinkTime = 0;
            blink = false;
            transp = isInv;

            if (GameManager.Instance.userData.currentSession.currentFever.feverType == FeverType.None)
                ChangeTransparency(isInv);
        }
    }

    /// <summary>
    /// Expects every tracked object, spacing layers included, to carry a LayerController.
    /// </summary>
    void ChangeTransparency(bool transparency)
    {
        transp = transparency;
        for (int i = 0; i < instantiatedObjects.Count; i++)
        {
            instantiatedObjects[i].GetComponent<LayerController>().ChangeMaterialTransparency(transparency);
        }
    }

    /// <summary>
    /// Pulls both spacing vectors from design settings; they only affect layers created afterwards.
    /// </summary>
    void OnChangeSettings()
    {
        spacingBetweenLayer = DesignData.Instance.Settings.levelLoaderSpacing;
        instantiateOffset = DesignData.Instance.Settings.levelLoaderLayersSpacing;
    }

    /// <summary>
    /// Timers are absolute: with Time.time 12 and levelDuration 30, levelTimer is 42. A duration of
    /// 0 or less turns the timed finish off entirely.
    /// </summary>
    void OnStartGame(LevelInfo _info, bool _main)
    {
        finishLayer = _info.finishLayer;
        levelFinished = false;
        levelTimer = Time.time + _info.levelDuration;
        maxLevelTimer = Time.time + DesignData.Instance.Settings.maxTimeLevelDuration;
        useTimeBasedLevel = _info.levelDuration > 0;
        isInEndlessLayers = false;

        if (lavaObject != null)
            lavaObject.simulate = true;
    }

    void OnGameEnded()
    {
        if (lavaObject != null)
            lavaObject.simulate = false;
    }

    /// <summary>
    /// Two timed finish triggers: the hard cap maxLevelTimer, or levelTimer once the endless
    /// section is reached. Both require play state and a time-based level, and levelFinished stops
    /// a second placement.
    /// </summary>
    void Update()
    {
        if (PlayerController.playerState == PlayerState.Playing && useTimeBasedLevel && !levelFinished && maxLevelTimer < Time.time)
        {
            SetFinishLayer();
            levelFinished = true;
        }
        if (PlayerController.playerState == PlayerState.Playing && useTimeBasedLevel && !levelFinished && levelTimer < Time.time && isInEndlessLayers)
        {
            SetFinishLayer();
            levelFinished = true;
        }

        if (isStageRotating)
        {
            UpdateStageRotation();
        }
    }

    /// <summary>
    /// Only replaces the skin reference; already created layers keep the skin they were initialised
    /// with.
    /// </summary>
    void OnChangeEnvironmentSkin(EnvironmentSkin _environmentSkin)
    {
        if (currentSkin == null || currentSkin != _environmentSkin)
        {
            currentSkin = _environmentSkin;
        }
    }

    void onPlayerChanged(BasePlayer _player)
    {
        target = _player.transform;
    }

    /// <summary>
    /// With currentIndex 0 the containers are rebuilt evenly on a circle, e.g. maxTowers 4 gives
    /// angles 0, 90, 180 and 270. Every stage from currentIndex on is then loaded, but only the
    /// first one gets its layers; later stages get a crust placeholder.
    /// </summary>
    public void LoadLevel(List<LevelStruct> _levels, World _world, int currentIndex, int maxTowers)
    {
        Debug.LogError("LEVEL NAME: " + _levels[currentIndex].level);

        if (plate == null)
            plate = GameObject.Instantiate(DesignData.Instance.ReferencesSettings.stagePlate, Vector3.zero, Quaternion.identity, transform);

        if (currentIndex == 0)
        {
            ClearStages();

            stageAngle = 360f / maxTowers;
            float angle = 0;

            for (int i = 0; i < maxTowers; i++)
            {
                StageContainer sc = GameObject.Instantiate(DesignData.Instance.ReferencesSettings.stageContainer, Vector3.zero, Quaternion.identity, transform);
                sc.SetStartPosition(DesignData.Instance.Settings.stageDistanceFromCenter, angle);
                angle += stageAngle;
                stageContainerList.Add(sc);
            }
        }

        for (int i = currentIndex; i < maxTowers; i++)
        {
            readStageIndex = i;

            GameObject innerCapWanted = null;
            // An innerCapIndex of 0 means no inner cap; higher values must be valid indexes into
            // Layers.
            if (_levels[i].innerCapIndex > 0 && Layers.Count > _levels[i].innerCapIndex)
                innerCapWanted = Layers[_levels[i].innerCapIndex].gameObject;

            // The stage's setting is loaded before its level so CreateLayer's GetLayerByShape and
            // Format use this stage's shape, colour and transform settings.
            levelSettingController.LoadSetting(new LevelSetting(
                _levels[i].shapeName,
                _levels[i].scaleSetting,
                _levels[i].positionSetting,
                _levels[i].colorSetting,
                _levels[i].rotationSetting,
                innerCapWanted));

            
            // Relies on stageContainerList holding maxTowers entries, which the currentIndex 0
            // pass creates.
            LoadStageLevel(GetLevelDataFromString(_levels[i].level), _world, i, 
                i == currentIndex, stageContainerList[i].layersContainer);
        }
    }

    /// <summary>
    /// GetLayerSize runs in both branches so layersCount matches this stage. With loadLayers true
    /// the loader fully resets and builds the stage's layers under _parent; otherwise only a crust
    /// sized from layersCount is created in the stage's container.
    /// </summary>
    public void LoadStageLevel (LevelData _level, World _world, int currentIndex, bool loadLayers, Transform _parent)
    {
        if (_level == null)
        {
            Debug.LogError("The current level is null");
            return;
        }

        Debug.LogError("LEVEL NAME: " + _level.name);
        GetLayerSize(_level.layers);

        if (loadLayers)
        {
            if (progress50 != null)
                Destroy(progress50);
            if (progress75 != null)
                Destroy(progress75);

            OnChangeInvincibility(false);

            // Integer Random.Range excludes its max, hence the + 1: min 3 and max 5 yield 3, 4 or
            // 5.
            nextStarInstantiate = Random.Range(DesignData.Instance.Settings.coinMinLayerFreq, DesignData.Instance.Settings.coinMaxLayerFreq + 1);
            nextLightingInstantiate = DesignData.Instance.Settings.floatLightningFreq;
            lightiningInstanceCounter = 0;

            currentLevel = _level;
            lastPosition = Vector3.zero;

            isCrustLevel = _level.IsCrustLevel;
            if (!isCrustLevel && !DesignData.Instance.Settings.useInnerNumber && !GameManager.Instance.levelController.currentLevel.isendless)
            {
                scoreUpdater.UpdateScore(layersCount, Vector3.zero);
                if (!DesignData.Instance.Settings.timeBasedLevels)
                    scoreUpdater.gameObject.SetActive(!DesignData.Instance.Settings.dontUseDonutNumber);
            }
            else
                scoreUpdater.gameObject.SetActive(false);

            scoreUpdater.ApplySkin();

            layerCount = 0;
            retCurrentRing = -1;
            Clear();
            currentWorld = _world;
            SetDirection(_world);
            GetDistanceToFinish(_level);
            ActionsController.Instance.SendOnLevelLoaded();
            parentOfLayers = _parent;

            // A setting of 0 means the whole level is built at once; otherwise only that many
            // layers and the rest stream in on layer changes.
            int initialLayerIndex = DesignData.Instance.Settings.numberOfInitialLayers == 0 ? _level.layers.Count : DesignData.Instance.Settings.numberOfInitialLayers;
            CreateLayersList(initialLayerIndex);

            // When the whole level is built, the camera targets the negated position of the last
            // layer, and the container is moved by that layer's height at its stage angle.
            if (currentIndex == 0)
                ActionsController.Instance.SendOnUpdateCameraPosition(DesignData.Instance.Settings.numberOfInitialLayers == 0 ? -instantiatedObjects[_level.layers.Count - 1].transform.position : Vector3.zero, true);
            if (DesignData.Instance.Settings.numberOfInitialLayers == 0)
                stageContainerList[currentIndex].UpdatePosition(instantiatedObjects[_level.layers.Count - 1].transform.position.y, currentIndex * stageAngle);
            ActionsController.Instance.SendOLevelnProgressionIncreased(0);
            ActionsController.Instance.SendOnSetFirstTarget(instantiatedObjects[0].transform.GetChild(0));

            // Later stages wait for the rotation animation, a 0.1 second margin and the stage
            // start delay before initialising their first layer.
            if (currentIndex == 0)
                GetStartLayerController();
            else
                Invoke("GetStartLayerController", DesignData.Instance.Settings.llRotationAnimDuration + 0.1f + DesignData.Instance.Settings.stageStartDelay);
        }
        else
        {
            Debug.LogError("CURRENT STAGE INDEX: " + currentIndex);
            stageContainerList[currentIndex].CreateCrust(layersCount, Layers[2].LayerSize);
        }
    }

    /// <summary>
    /// Falls back to this transform as parent and loads the level setting before parsing, so the
    /// setting is active when layers are created.
    /// </summary>
    public void LoadLevel(string _level, World _world = World.GoingDown, LevelSetting _levelSetting = null, LavaSettings lava = null, int _fromLevel = 0, bool _deleteBehindPlayer = true, Transform _parent = null)
    {
        parentOfLayers = (_parent != null) ? _parent : transform;
       
        levelSettingController.LoadSetting(_levelSetting);
        LoadLevel (GetLevelDataFromString(_level), _world, _fromLevel, _deleteBehindPlayer);
    }

    /// <summary>
    /// Single-tower load. _from_level seeds layerCount so GetNextLevel starts from that position in
    /// the sequence.
    /// </summary>
    public void LoadLevel (LevelData _level, World _world, int _from_level = 0, bool _deleteBehindPlayer = true)
    {
        if (_level == null)
        {
            Debug.LogError("The current level is null");
            return;
        }

        GetLayerSize (_level.layers);
        if (progress50 != null)
          Destroy (progress50);
        if (progress75 != null)
          Destroy (progress75);

        // Outside play mode the invincibility reset is skipped, since it touches the session data
        // of GameManager.
        if (Application.isPlaying)
            OnChangeInvincibility(false);

        nextStarInstantiate = Random.Range(DesignData.Instance.Settings.coinMinLayerFreq, DesignData.Instance.Settings.coinMaxLayerFreq + 1);
        nextLightingInstantiate = DesignData.Instance.Settings.floatLightningFreq;
        lightiningInstanceCounter = 0;

        deleteBehindPlayer = _deleteBehindPlayer;

        layerCount = _from_level;
        currentLevel = _level;
        lastPosition = Vector3.zero;
        retCurrentRing = -1;

        isCrustLevel = _level.IsCrustLevel;
        if (!isCrustLevel && !DesignData.Instance.Settings.useInnerNumber && !GameManager.Instance.levelController.currentLevel.isendless)
        {
            scoreUpdater.UpdateScore(layersCount, Vector3.zero);
            if (!DesignData.Instance.Settings.timeBasedLevels)
                scoreUpdater.gameObject.SetActive(!DesignData.Instance.Settings.dontUseDonutNumber);
        }
        else
            scoreUpdater.gameObject.SetActive(false);

        scoreUpdater.ApplySkin();

        Clear();
        currentWorld = _world;
        SetDirection(_world);
        GetDistanceToFinish(_level);
        ActionsController.Instance.SendOnLevelLoaded();

        int initialLayerIndex = DesignData.Instance.Settings.numberOfInitialLayers == 0 ? _level.layers.Count : DesignData.Instance.Settings.numberOfInitialLayers;
        CreateLayersList(initialLayerIndex);

        // With the whole level built, both the camera and this loader are shifted by the last
        // layer's position, which puts that layer at the origin.
        if (DesignData.Instance.Settings.numberOfInitialLayers == 0)
        {
            ActionsController.Instance.SendOnUpdateCameraPosition(-instantiatedObjects[_level.layers.Count - 1].transform.position, true);
            transform.position -= instantiatedObjects[_level.layers.Count - 1].transform.position;
        }
        else
            ActionsController.Instance.SendOnUpdateCameraPosition(Vector3.zero, true);

        ActionsController.Instance.SendOLevelnProgressionIncreased(0);
        ActionsController.Instance.SendOnSetFirstTarget(instantiatedObjects[0].transform.GetChild(0));

        GetStartLayerController();

        ActionsController.Instance.SendAfterLevelLoaded();
    }

    /// <summary>
    /// A negative index from GetNextLevel creates nothing and leaves layerCount unchanged, so fewer
    /// than nbToCreate layers can result.
    /// </summary>
    void CreateLayersList(int nbToCreate)
    {
        for (int i = 0; i < nbToCreate; i++)
        {
            int nextLayerIndex = currentLevel.GetNextLevel(layerCount);
            if (nextLayerIndex > -1)
            {
                CreateLayer(nextLayerIndex);
                layerCount++;
            }
        }
    }

    void GetDistanceToFinish(LevelData _level)
    {
        DistanceToFinish = 0;
    }

    /// <summary>
    /// Runs on each layer change: starts destroying the current layer and drops the front entry.
    /// While the level is running, the next layer is appended. After a timed finish, while
    /// invincible without fever, an extra layer may be slipped in before the finish line:
    /// finishLine is removed, a layer is added, and SetFinishLayer re-adds the finish line after
    /// it.
    /// </summary>
    void CheckLayersToInstantiate()
    {
        if (currentLevel != null)
        {

            if (currentLayerController != null)
                currentLayerController.StartDestroy();

            instantiatedObjects.RemoveAt(0);
            if (!useTimeBasedLevel || !levelFinished)
            {
                int nextLayerIndex = currentLevel.GetNextLevel(layerCount);
                isInEndlessLayers = currentLevel.isInEndless(layerCount);
                if (nextLayerIndex > -1)
                {
                    CreateLayer(nextLayerIndex);
                    layerCount++;
                }
            }
            else if (GameManager.Instance.userData.currentSession.currentFever.feverType == FeverType.None && GameManager.Instance.playerManager.isInvincible && Random.Range(0, 100) <= DesignData.Instance.Settings.addLayerundeFinishPerc)
            {
                if (finishLine != null)
                    instantiatedObjects.Remove(finishLine);
                CreateLayer(currentLevel.GetNextLevel(layerCount));
                SetFinishLayer();
            }
        }
    }

    /// <summary>
    /// Placement: the candidate centre is lastPosition plus half the size along directionSetter,
    /// then every axis but the travel axis is zeroed. Going down with lastPosition zero and
    /// LayerSize 2 gives y = -1; lastPosition then becomes (1, -2, 1), and the next layer's x and z
    /// are zeroed again.
    /// </summary>
    public void CreateLayer(int _nextIndex, float _fromXPosition = 0f)
    {
        if (Application.isPlaying)
        {
            // At runtime the raw index is mapped through the loaded level setting; in the editor
            // it is used as given.
            _nextIndex = levelSettingController.GetLayerByShape(_nextIndex);
        }

        if (Layers.Count <= _nextIndex)
        {
            Debug.Log("Returning, there is a wrong index: " + _nextIndex);
            return;
        }

        LayerPrefab newLayer = Instantiate(Layers[_nextIndex], parentOfLayers);
        Vector3 position = GetPositionWithRestrictions(new Vector3(
                                    (newLayer.LayerSize / 2f) * directionSetter.x,
                                    (newLayer.LayerSize / 2f) * directionSetter.y,
                                    (newLayer.LayerSize / 2f) * directionSetter.z) + lastPosition) + new Vector3(_fromXPosition, 0, 0);

        if (layerCount > 0)
        {
            position += instantiateOffset;
        }

        // Stage games place layers locally because their parent is a rotated stage container.
        if (DesignData.Instance.Settings.IsStageGame)
        {
            newLayer.gameObject.transform.localPosition = position;
        }
        else
        {
            newLayer.gameObject.transform.position = position;
        }

        // The fire particle system follows the newest layer.
        onfirePs.gameObject.transform.position = position;

        if (DesignData.Instance.Settings.generateCoins)
        {
            GameObject starToInstantiate = DesignData.Instance.Settings.addedDonutHeight > 0 ? DesignData.Instance.ReferencesSettings.heightStarObject.gameObject : DesignData.Instance.ReferencesSettings.starObject.gameObject;
            // A coin goes only on layers with a single child, when layerCount reaches the
            // scheduled value, and never on the last layer of the level.
            if (starToInstantiate != null && newLayer.transform.childCount == 1 && layerCount == nextStarInstantiate && (layerCount < currentLevel.layers.Count - 1))
            {
                GameObject go = Instantiate(starToInstantiate);
                go.transform.SetParent(newLayer.transform.GetChild(newLayer.transform.childCount / 2));
                go.transform.localPosition = DesignData.Instance.Settings.coinOffset;

                // When the first circle has no extra colliders, an inner fill is added; its
                // material is swapped for the skin's material of the same name when the skin has
                // one.
                if (newLayer.transform.GetChild(0).GetComponent<PillarCircle>().otherColliders.Count == 0)
                {
                    var innerCircle = Instantiate(DesignData.Instance.ReferencesSettings.insideFill);
                    innerCircle.transform.SetParent(newLayer.transform.GetChild(newLayer.transform.childCount / 2));
                    innerCircle.transform.localPosition = Vector3.zero;

                    if (DesignData.Instance.Settings.addedDonutHeight > 0)
                    {
                        Donut dut = innerCircle.GetComponentInChildren<Donut>();
                        dut.Height = dut.Height + DesignData.Instance.Settings.addedDonutHeight;
                    }

                    MeshRenderer ren = innerCircle.GetComponentInChildren<MeshRenderer>();
                    Material mat = DesignData.Instance.Settings.environmentSkin.GetMaterial(ren.sharedMaterial.name);
                    if (mat != null)
                        ren.sharedMaterial = mat;
                }

                nextStarInstantiate += Random.Range(DesignData.Instance.Settings.coinMinLayerFreq, DesignData.Instance.Settings.coinMaxLayerFreq + 1);
            }
        }

        // Crust size example: a layer size of 2.5 gives pivotOffset 0.5, and a height of 4 layers
        // gives 2.5 * 4 + 0.5 * 2 = 11.
        if (currentLevel.IsCrustLevel && _nextIndex == DesignData.Instance.Settings.crustIdentifyingLayer)
        {
            int crustHeightInLayers = currentLevel.GetCrustHeightInLayers(Layers, GameManager.Instance.levelController.currentLevel.isendless);
            Crust crust = Instantiate(DesignData.Instance.ReferencesSettings.crustPrefab, transform, false);
            float crustSize = Layers[DesignData.Instance.Settings.crustIdentifyingLayer].LayerSize + DesignData.Instance.Settings.addedDonutHeight;
            float pivotOffset = crustSize % 1;
            float size = crustSize * crustHeightInLayers + pivotOffset * 2;
            Vector3 initPos = newLayer.transform.position;
            crust.InitCurst(initPos, size, crustHeightInLayers);
            instantiatedCrusts.Add(crust);
        }

        // Every crust-identifying layer gets a coin, independent of the regular coin schedule.
        if (DesignData.Instance.Settings.generateCoinsOnCrust && _nextIndex == DesignData.Instance.Settings.crustIdentifyingLayer)
        {
            GameObject starToInstantiate = DesignData.Instance.Settings.addedDonutHeight > 0 ? DesignData.Instance.ReferencesSettings.heightStarObject.gameObject : DesignData.Instance.ReferencesSettings.starObject.gameObject;
            GameObject go = Instantiate(starToInstantiate);
            go.transform.SetParent(newLayer.transform.GetChild(newLayer.transform.childCount / 2));
            go.transform.localPosition = DesignData.Instance.Settings.coinOffset;
        }

        if (DesignData.Instance.Settings.generateFloatLightning)
        {
            GameObject lightningObj = DesignData.Instance.ReferencesSettings.lightingFloatingObj;
            // With floatLightningFreq 5, checks happen at layerCount 4, 9, 14 and so on; the
            // schedule advances whether or not the chance roll succeeds.
            if (lightningObj != null && (layerCount + 1) == nextLightingInstantiate && 
                (layerCount < currentLevel.layers.Count - 1) && lightiningInstanceCounter < DesignData.Instance.Settings.floatLightningMax)
            {
                float chance = Random.Range(0f, 1f);
                Debug.LogError("CHANCE: " + chance);
                if (chance < DesignData.Instance.Settings.floatLightingChance)
                {
                    GameObject go = Instantiate(lightningObj);
                    go.transform.position = position;
                    lightiningInstanceCounter++;
                }
                nextLightingInstantiate += DesignData.Instance.Settings.floatLightningFreq;
            }
        }

        // The spacing is subtracted before lastPosition is computed, so every later layer is
        // shifted by it too. The spacing layer enters instantiatedObjects ahead of the new layer.
        if (layerCount > 0)
        {
            position -= spacingBetweenLayer;
            if (spacingBetweenLayer != Vector3.zero && spacingPrefab != null) {
                LayerPrefab spacingLayer = Instantiate(spacingPrefab, position, Quaternion.identity, parentOfLayers);
                instantiatedObjects.Add(spacingLayer);
            }
        }

        LayerScoreColors layerScoreToApply = null;
        // Without a GameManager, as in editor use, the layer is initialised with no score colours.
        if (GameManager.Instance != null)
        {
            layerScoreToApply = currentSkin.GetScoreColors(GameManager.Instance.userData.currentSession.currentScore);
        }

        newLayer.Init(currentSkin, _nextIndex, layerScoreToApply);
        // The next layer's start point is the far edge of this one along directionSetter.
        lastPosition = position + newLayer.LayerSize / 2f * directionSetter;

        LayerController layerController = newLayer.GetComponent<LayerController>();
        if (layerController != null)
        {
            foreach (PillarCircle circle in layerController.layerCircles)
            {
                if (circle != null)
                {
                    circle.SetupVisualContent();
                }
            }
        }

        if (Application.isPlaying)
        {
            levelSettingController.Format(newLayer);
        }

        instantiatedObjects.Add(newLayer);

        // Progress is the newest layer's far edge on z relative to the level's total size.
        if (DesignData.Instance.Settings.useProgressLine3D)
            CheckProgression(lastPosition.z / levelSize);

        if (Application.isPlaying)
        {
            // New layers match the current transparency while invincible without fever, so they
            // look like the ones already shown.
            if (GameManager.Instance.userData.currentSession.currentFever.feverType == FeverType.None && GameManager.Instance.playerManager.isInvincible)
            {
                newLayer.GetComponent<LayerController>().ChangeMaterialTransparency(transp);
            }
        }
    }

    /// <summary>
    /// Placed like CreateLayer at lastPosition, but lastPosition is not advanced. The finish prefab
    /// is created once, then moved and appended again on later calls.
    /// </summary>
    public void SetFinishLayer()
    {
        Vector3 position = GetPositionWithRestrictions(new Vector3(
                                   (Layers[finishLayer].LayerSize / 2f) * directionSetter.x,
                                   (Layers[finishLayer].LayerSize / 2f) * directionSetter.y,
                                   (Layers[finishLayer].LayerSize / 2f) * directionSetter.z) + lastPosition);

        if (layerCount > 0)
        {
            position += instantiateOffset;
        }

        if (finishLine == null)
        {
            finishLine = Instantiate(Layers[finishLayer],
                            position, Quaternion.identity, parentOfLayers) as LayerPrefab;
            instantiatedObjects.Add(finishLine);
            if (GameManager.Instance.userData.currentSession.currentFever.feverType == FeverType.None && GameManager.Instance.playerManager.isInvincible)
            {
                finishLine.GetComponent<LayerController>().ChangeMaterialTransparency(transp);
            }
        }
        else
        {
            finishLine.transform.position = position;
            instantiatedObjects.Add(finishLine);
        }

        onfirePs.gameObject.transform.position = position;
    }

    /// <summary>
    /// Spawns a 50% marker and, once enough layers exist, a 75% marker at those fractions of
    /// levelSize along z. Each is created once and destroyed by the next level load.
    /// </summary>
    void CheckProgression(float _progress)
    {
        if (_progress >= 0.5f && progress50 == null)
        {
            var percentageObject = Instantiate(DesignData.Instance.ReferencesSettings.percentageObject, new Vector3(0, 0.1f, 0.5f * levelSize), Quaternion.identity);
            percentageObject.Init(DesignData.Instance.ReferencesSettings.percentage50);
            progress50 = percentageObject.gameObject;
        }

        if (layerCount >= DesignData.Instance.Settings.show75ProgressIfLayers)
        {
            if (_progress >= 0.75f && progress75 == null)
            {
                var percentageObject = Instantiate(DesignData.Instance.ReferencesSettings.percentageObject, new Vector3(0, 0.1f, 0.75f * levelSize), Quaternion.identity);
                percentageObject.Init(DesignData.Instance.ReferencesSettings.percentage75);
                progress75 = percentageObject.gameObject;
            }
        }
    }

    /// <summary>
    /// Keeps only the travel-axis component: GoingLeft and GoingRight keep x, GoingUp and GoingDown
    /// keep y, GoingForward and GoingBackward keep z.
    /// </summary>
    Vector3 GetPositionWithRestrictions(Vector3 _position)
    {
        float xPosition = (currentWorld == World.GoingDown || currentWorld == World.GoingUp ||
                           currentWorld == World.GoingForward || currentWorld == World.GoingBackward) ? 0 : _position.x;
        float yPosition = (currentWorld == World.GoingLeft || currentWorld == World.GoingRight ||
                           currentWorld == World.GoingForward || currentWorld == World.GoingBackward) ? 0 : _position.y;
        float zPosition = (currentWorld == World.GoingLeft || currentWorld == World.GoingRight ||
                           currentWorld == World.GoingUp || currentWorld == World.GoingDown) ? 0 : _position.z;


        return new Vector3(xPosition, yPosition, zPosition);
    }

    /// <summary>
    /// Applies score colours to every tracked object, spacing layers included.
    /// </summary>
    public void UpdateLayersVisual(LayerScoreColors _layerScore)
    {
        foreach (LayerPrefab layer in instantiatedObjects)
        {
            layer.UpdateColors(_layerScore);
        }
    }

    /// <summary>
    /// Destroys every scene object tagged "layer", not only children of this loader, then empties
    /// the tracked list and destroys all crusts.
    /// </summary>
    public void Clear()
    {
        if (lavaObject != null)
            lavaObject.gameObject.SetActive(false);

        GameObject[] objects = GameObject.FindGameObjectsWithTag("layer");
        for (int i = 0; i < objects.Length; i++)
        {
            Destroy(objects[i]);
        }

        instantiatedObjects.Clear();

        if (instantiatedCrusts.Count > 0)
        {
            for (int i = 0; i < instantiatedCrusts.Count; i++)
            {
                if (instantiatedCrusts[i] != null)
                {
                    Destroy(instantiatedCrusts[i].gameObject);
                }
            }
            instantiatedCrusts.Clear();
            currentCrust = null;
        }
    }

    /// <summary>
    /// Rotation is reset first so new containers are positioned relative to an unrotated loader.
    /// </summary>
    void ClearStages()
    {
        transform.rotation = Quaternion.identity;
        for (int i = 0; i < stageContainerList.Count; i++)
        {
            Destroy(stageContainerList[i].gameObject);
        }
        stageContainerList.Clear();
    }

    /// <summary>
    /// Non-endless JSON holds a flat "Layers" array of indexes. Endless JSON holds an object of
    /// sub-arrays, each becoming a LayerStruct. A fresh layout is generated under random restart,
    /// with no saved layout, or in easy mode, and saved when restart is non-random; otherwise the
    /// saved index list is loaded.
    /// </summary>
    public LevelData GetLevelDataFromString(string _level)
    {
        TextAsset textAsset;
        #region Getting the level resource and checking if exists
        try
        {
            textAsset = DesignData.Instance.GetLevel(_level);
        }
        catch
        {
            Debug.LogError("The level " + _level + " couldn't be loaded");
            return null;
        }
        #endregion

        // To receive the object from json
        JSONObject input = null;

        // Catching an error in the json
        try
        {
            // A parse failure leaves input null, handled by the check below.
            input = JSONNode.Parse(textAsset.text) as JSONObject;
        }
        catch
        {
            Debug.LogError("The level is inexistent or the json is incorrect " + _level);
        }

        // Logs an error if the object from the json is null
        if (input == null)
        {
            Debug.LogError("The level input is wrong!");
            return null;
        }

        if (!input["Endless"].AsBool)
        {
            List<int> layerList = new List<int>();

            for (int i = 0; i < input["Layers"].Count; i++)
            {
                layerList.Add(input["Layers"][i]);
            }

            return new LevelData(input["Name"], layerList);
        }
        else
        {
            bool isLevelSaved = false;
            bool isEndless = GameManager.Instance.levelController.currentLevel != null && GameManager.Instance.levelController.currentLevel.isendless;
            if (DesignData.Instance.Settings.IsStageGame)
            {
                isLevelSaved = HasLevelSaved(isEndless, readStageIndex);
            }
            else
            {
                isLevelSaved = HasLevelSaved(isEndless);
            }
            
            if (DesignData.Instance.Settings.gameLevelRestartType == GameLevelRestart.Random || !isLevelSaved || GameManager.Instance.levelController.isPlayingEasyRP)
            {
                List<LayerStruct> layerList = new List<LayerStruct>();

                foreach (KeyValuePair<string, JSONNode> kvp in input["Layers"] as JSONObject)
                {
                    LayerStruct subLayer = new LayerStruct();
                    subLayer.layers = new List<int>();

                    for (int i = 0; i < kvp.Value.Count; i++)
                    {
                        subLayer.layers.Add(kvp.Value[i]);
                    }

                    layerList.Add(subLayer);
                }

                LevelData level = new LevelData(input["Name"], layerList.ToArray());
                
                if (DesignData.Instance.Settings.gameLevelRestartType == GameLevelRestart.NonRandom)
                {
                    if (DesignData.Instance.Settings.IsStageGame)
                    {
                        SaveLayersIndexes(isEndless, level.layers, readStageIndex);
                    }
                    else
                    {
                        SaveLayersIndexes(isEndless, level.layers);
                    }
                }

                return level;
            }
            else
            {
                if (DesignData.Instance.Settings.IsStageGame)
                    return new LevelData(input["Name"], LoadSavedLayersIndexes(isEndless, readStageIndex));
                else
                {
                    return new LevelData(input["Name"], LoadSavedLayersIndexes(isEndless));
                }
            }
        }
    }

#region NON RANDOM LOAD
    /// <summary>
    /// The cohort name suffix keeps each cohort's saved layout separate.
    /// </summary>
    private string SAVED_LAYERS_INDEXES
    {
        get { return "Saved_Indexes" + DesignData.Instance.Settings.currentCohortName; }
    }

    private string SAVED_RENDLESS_INDEX
    {
        get { return "Saved_Rendless_Index" + DesignData.Instance.Settings.currentCohortName; }
    }
  
    /// <summary>
    /// Both keys are deleted only when the layers key exists.
    /// </summary>
    public void ClearSavedIndexes ()
    {
        if(PlayerPrefs.HasKey (SAVED_LAYERS_INDEXES)) 
        {
            PlayerPrefs.DeleteKey (SAVED_LAYERS_INDEXES);
            PlayerPrefs.DeleteKey (SAVED_RENDLESS_INDEX);
        }
    }

    /// <summary>
    /// Returns -1 when no index has been saved.
    /// </summary>
    public int GetSavedREndlessInxed ()
    {
        if(PlayerPrefs.HasKey (SAVED_RENDLESS_INDEX)) 
        {
            return PlayerPrefs.GetInt (SAVED_RENDLESS_INDEX);
        }

        return -1;
    }

    /// <summary>
    /// Endless play and random restart never count as saved. Past that check _isEndless is false,
    /// so the layers key is always used. For stages, the stored object must contain an entry under
    /// the stage number as a string.
    /// </summary>
    bool HasLevelSaved (bool _isEndless, int _stage = -1)
    {
        if (_isEndless || DesignData.Instance.Settings.gameLevelRestartType == GameLevelRestart.Random)
            return false;

        string relateToSaveLayerIndex = _isEndless ? SAVED_RENDLESS_INDEX : SAVED_LAYERS_INDEXES;

        if (_stage == -1)
        {
            if (PlayerPrefs.HasKey(relateToSaveLayerIndex))
                return true;
            return false;
        }
        else
        {
            if (PlayerPrefs.HasKey(relateToSaveLayerIndex))
            {
                JSONObject parsedInfo = JSONNode.Parse(PlayerPrefs.GetString(relateToSaveLayerIndex)) as JSONObject;
                return parsedInfo[relateToSaveLayerIndex][_stage.ToString()] != null;
            }
            return false;
        }
    }

    /// <summary>
    /// Expects storage shaped as { key: [indexes] }; returns null when the key or entry is absent.
    /// </summary>
    List<int> LoadSavedLayersIndexes (bool _isEndless)
    {
        string relateToSaveLayerIndex = _isEndless ? SAVED_RENDLESS_INDEX : SAVED_LAYERS_INDEXES;

        if(PlayerPrefs.HasKey (relateToSaveLayerIndex))
        {
            JSONObject parsedInfo = JSONNode.Parse (PlayerPrefs.GetString (relateToSaveLayerIndex)) as JSONObject;
            if(parsedInfo[relateToSaveLayerIndex] != null)
            {
                List<int> layersIndexes = new List<int>();
                for(int i = 0; i < parsedInfo[relateToSaveLayerIndex].Count; i++)
                {
                    layersIndexes.Add(parsedInfo[relateToSaveLayerIndex][i]);
                }

                return layersIndexes;
            }
        }

        return null;
    }

    /// <summary>
    /// Overwrites the whole stored entry with the given list.
    /// </summary>
    void SaveLayersIndexes (bool _isEndless, List<int> _layerList)
    {
        JSONObject output = new JSONObject();
        JSONArray layerList = new JSONArray();

        for(int i = 0; i < _layerList.Count; i++)
        {
            layerList.Add(_layerList[i]);
        }

        output.Add(_isEndless ? SAVED_RENDLESS_INDEX : SAVED_LAYERS_INDEXES, layerList);

        PlayerPrefs.SetString(_isEndless ? SAVED_RENDLESS_INDEX : SAVED_LAYERS_INDEXES, output.ToString());
    }

    /// <summary>
    /// Stage storage is { key: { "0": [...], "1": [...] } }; returns null when the key, the object
    /// or the stage entry is absent.
    /// </summary>
    List<int> LoadSavedLayersIndexes(bool _isEndless, int _stageIndex)
    {
        string relateToSaveLayerIndex = _isEndless ? SAVED_RENDLESS_INDEX : SAVED_LAYERS_INDEXES;

        if (PlayerPrefs.HasKey(relateToSaveLayerIndex))
        {
            JSONObject parsedInfo = JSONNode.Parse(PlayerPrefs.GetString(relateToSaveLayerIndex)) as JSONObject;
            if (parsedInfo[relateToSaveLayerIndex] != null)
            {
                if (parsedInfo[relateToSaveLayerIndex][_stageIndex.ToString()] != null)
                {
                    List<int> layersIndexes = new List<int>();
                    for (int i = 0; i < parsedInfo[relateToSaveLayerIndex][_stageIndex.ToString()].Count; i++)
                    {
                        layersIndexes.Add(parsedInfo[relateToSaveLayerIndex][_stageIndex.ToString()][i]);
                    }

                    return layersIndexes;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Merges into any existing stage object: other stages stay, and a stage already present keeps
    /// its old list. The stage endless index is also stored as an int under SAVED_RENDLESS_INDEX,
    /// which GetSavedREndlessInxed reads back.
    /// </summary>
    void SaveLayersIndexes(bool _isEndless, List<int> _layerList, int _stageIndex)
    {
        JSONObject output = new JSONObject();
        JSONObject outputValues = new JSONObject();
        JSONArray layerList = new JSONArray();

        string relateToSaveLayerIndex = _isEndless ? SAVED_RENDLESS_INDEX : SAVED_LAYERS_INDEXES;

        if (PlayerPrefs.HasKey(relateToSaveLayerIndex))
        {
            output = JSONNode.Parse(PlayerPrefs.GetString(relateToSaveLayerIndex)) as JSONObject;
            outputValues = output[relateToSaveLayerIndex].AsObject;
        }

        for (int i = 0; i < _layerList.Count; i++)
        {
            layerList.Add(_layerList[i]);
        }

        if (outputValues[_stageIndex.ToString()] == null)
            outputValues.Add(_stageIndex.ToString(), layerList);
        output.Add(relateToSaveLayerIndex, outputValues);

        PlayerPrefs.SetInt(SAVED_RENDLESS_INDEX, GameManager.Instance.levelController.stageREndlessIndex);
        PlayerPrefs.SetString(relateToSaveLayerIndex, output.ToString());
    }
#endregion

    /// <summary>
    /// Sets the sign of the travel axis: GoingDown flips y, GoingLeft flips x, GoingBackward flips
    /// z; other worlds stay positive. GetPositionWithRestrictions then zeroes the other axes.
    /// </summary>
    public void SetDirection(World _world)
    {
        switch (_world)
        {
            case World.GoingDown:
                directionSetter = new Vector3(1, -1, 1);
                break;
            case World.GoingLeft:
                directionSetter = new Vector3(-1, 1, 1);
                break;
            case World.GoingBackward:
                directionSetter = new Vector3(1, 1, -1);
                break;
            default:
                directionSetter = new Vector3(1, 1, 1);
                break;
        }
    }

    /// <summary>
    /// Returns the first tracked object, in creation order, lying below the target's height, or
    /// null when none does.
    /// </summary>
    public LayerPrefab GetNextLayerByThePlayer()
    {
        for (int i = 0; i < instantiatedObjects.Count; i++)
        {
            if (instantiatedObjects[i].transform.position.y < target.transform.position.y)
            {
                return instantiatedObjects[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Reads sizes and ring counts from the prefabs, so every index in the list must be valid in
    /// Layers and each prefab needs a LayerController.
    /// </summary>
    void GetLayerSize(List<int> _layers)
    {
        LevelSize = 0;
        layersCount = 0;
        for (int i = 0; i < _layers.Count; i++)
        {
            LevelSize = LevelSize + Layers[_layers[i]].LayerSize;
            layersCount += Layers[_layers[i]].gameObject.GetComponent<LayerController>().layerCircles.Count;
        }
    }

    /// <summary>
    /// Picks the component of a vector along the current travel axis, or 0 for any other World
    /// value.
    /// </summary>
    float GetOrientationSpacing(Vector3 _spacing)
    {
        if (currentWorld == World.GoingLeft || currentWorld == World.GoingRight)
        {
            return _spacing.x;
        }
        else if (currentWorld == World.GoingDown || currentWorld == World.GoingUp)
        {
            return _spacing.y;
        }
        else if (currentWorld == World.GoingForward || currentWorld == World.GoingBackward)
        {
            return _spacing.z;
        }
        return 0;
    }

    /// <summary>
    /// Requires at least one tracked object. Non-crust levels move the donut counter to the first
    /// layer; crust levels reset the crust cursor and set the counter so the first CrustsCount read
    /// returns the full crust count.
    /// </summary>
    void GetStartLayerController()
    {
        currentLayerIndex = 0;
        currentLayerController = instantiatedObjects[currentLayerIndex].GetComponent<LayerController>();
        currentLayerController.InitLayerController();
        if (!isCrustLevel)
        {
            if (!DesignData.Instance.Settings.useInnerNumber)
                scoreUpdater.UpdateScore(scoreUpdater.score, currentLayerController.gameObject.transform.position);
        }
        else
        {
            currentCrustIndex = 0;
            retCrustCount = -1;
        }
    }

    /// <summary>
    /// After the front entry is removed, index 0 is the new current layer; an empty list hides the
    /// score counter instead.
    /// </summary>
    void OnChangeLayer()
    {
        CheckLayersToInstantiate();
        currentLayerController = instantiatedObjects.Count > 0 ? instantiatedObjects[currentLayerIndex].GetComponent<LayerController>() : null;
        if (currentLayerController != null)
        {
            currentLayerController.InitLayerController();
            ActionsController.Instance.SendPlayerCollectPoints(1);
            ActionsController.Instance.SendOLevelnProgressionIncreased(GameManager.Instance.userData.currentSession.currentProgression + 1);
        }
        else
            scoreUpdater.gameObject.SetActive(false);
    }

    /// <summary>
    /// Explosions originate halfway up the level height.
    /// </summary>
    public void AddExplosionForce()
    {
        Vector3 origin = Vector3.up * levelSize / 2;
        LayerController[] layerControllers = gameObject.GetComponentsInChildren<LayerController>();
        for (int i = 0; i < layerControllers.Length; i++)
        {
            layerControllers[i].AddExplosionForce(origin);
        }
    }

    /// <summary>
    /// Requires a current layer controller, set by a previous load.
    /// </summary>
    public void ResetFromCheckpoint()
    {
        currentLayerController.ResetLayerController();
    }

    /// <summary>
    /// Hands out fever arrows over the current and following layers until typeFourFeverPosRot's
    /// count is reached; multi-layer controllers take several at once and return the updated count.
    /// </summary>
    private void OnActivateFeverFour()
    {
        int index = this.currentLayerIndex;
        int requirement = DesignData.Instance.Settings.typeFourFeverPosRot.Count;
        int i = 0;

        while(i < requirement && index < instantiatedObjects.Count)
        {
            LayerController layerController = instantiatedObjects.Count > 0 ? instantiatedObjects[index].GetComponent<LayerController>() : null;

            if (layerController != null)
            {
                if (layerController.IsMultiLayer)
                    i = layerController.CreateFeverMultiArrows(requirement - i, i);
                else
                {
                    layerController.CreateFeverArrow(DesignData.Instance.Settings.typeFourFeverPosRot[i]);
                    i++;
                }
               
                index ++;
            }
        }
    }

    /// <summary>
    /// Drops the current crust and advances; on crust levels without the inner number the counter
    /// is hidden when a next crust exists.
    /// </summary>
    void OnChangeCrust()
    {
        if (currentCrustIndex < instantiatedCrusts.Count)
        {
            instantiatedCrusts[currentCrustIndex].DropCrust();
            currentCrustIndex++;
            if (currentCrustIndex < instantiatedCrusts.Count)
            {
                currentCrust = instantiatedCrusts[currentCrustIndex];

                if (isCrustLevel)
                {
                    if (!DesignData.Instance.Settings.useInnerNumber)
                        scoreUpdater.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Copies each nested list into a LayerStruct and loads it as a single-tower level in the main
    /// endless world, starting at layer 0.
    /// </summary>
    public void LoadDebugLevel(List<List<int>> layersList)
    {
        Clear();
        LayerStruct[] layersArray = new LayerStruct[layersList.Count];
        for (int i = 0; i < layersList.Count; i++)
        {
            LayerStruct layerStruct = new LayerStruct();
            layerStruct.layers = new List<int>();
            for (int j = 0; j < layersList[i].Count; j++)
            {
                layerStruct.layers.Add(layersList[i][j]);
            }
            layersArray[i] = layerStruct;
        }
        LoadLevel(new LevelData("DebugLevel", layersArray), DesignData.Instance.Settings.mainEndlessWorld, 0, true);
    }

    /// <summary>
    /// Each step rotates back by one stage angle, e.g. startRot 90 with stageAngle 90 ends at 0.
    /// The camera is sent to the target container's start position, snapped only for stage 0.
    /// </summary>
    public void StartRotationAnim (int _stageIndex)
    {
        stageIndex = _stageIndex;
        startRot = transform.rotation.eulerAngles.y;
        endRot = startRot - stageAngle;
        isStageRotating = true;
        stageRotStartTime = Time.time;
        ActionsController.Instance.SendOnUpdateCameraPosition(stageContainerList[_stageIndex].startPosition, _stageIndex == 0);
    }

    /// <summary>
    /// f is the elapsed fraction of llRotationAnimDuration, shaped by the animation curve. At f
    /// &gt;= 1 the rotation snaps to endRot, stops, signals stage progress and schedules the crust
    /// drop after stageStartDelay.
    /// </summary>
    void UpdateStageRotation ()
    {
        float t = Time.time - stageRotStartTime;
        float f = t / DesignData.Instance.Settings.llRotationAnimDuration;
        float lerpRotation = Mathf.Lerp(startRot, endRot, DesignData.Instance.Settings.llRotationAnimCurve.Evaluate(f));
        transform.rotation = Quaternion.Euler(0, lerpRotation, 0);
        if (f >= 1)
        {
            transform.rotation = Quaternion.Euler(0, endRot, 0);
            isStageRotating = false;
            ActionsController.Instance.SendOnChangeStageProgress();
            Invoke("DropCrust", DesignData.Instance.Settings.stageStartDelay);
        }
    }

    /// <summary>
    /// Called by name through Invoke; uses the stage index stored by StartRotationAnim.
    /// </summary>
    void DropCrust()
    {
        stageContainerList[stageIndex].DropCrust();
    }
}
