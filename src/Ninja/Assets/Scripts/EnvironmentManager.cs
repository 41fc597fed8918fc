/*
 * Lays out and endlessly recycles the vertical columns of side walls, foreground pieces and
 * background tiles around a camera, and drives the background colour from the score. Awake
 * subscribes to global events, and a skin arriving through OnEnvironmentChanged has to come before
 * Init, which places every piece in a column from a top start position. During play, each frame
 * the Check methods move any piece more than DistanceBound from the camera to the other end of its
 * column and give it a new sprite. Score changes start timed colour fades, which
 * CheckBackgroundAnimation advances each frame, and they also step the skin's tint layers.
 */
using UnityEngine;

public class EnvironmentManager : MonoBehaviour
{
    #region Managers Randomizer
    /// <summary>
    /// Index tables shared by walls and foreground: a running counter picks an entry, and that
    /// entry picks the sprite, so every value has to be a valid index into both WallsSkin and
    /// ForegroundSkin of any skin used.
    /// </summary>
    public int[] LeftRandomNumbers;
    public int[] RightRandomNumbers;
    #endregion

    /// <summary>
    /// Colour that MovingBg recorded from its sprite at Start.
    /// </summary>
    public Color MovingBgColor { get { return movingBg.currentColor; } }

    #region Public - Dev Parameters
    [Space(40)]
    [Header("Dev parameters")]
    [SerializeField] private Vector3 normalFogPosition;
    [SerializeField] private Vector3 normalFogRotation;
    [SerializeField] private Vector3 normalFogScale;

    [SerializeField] private Vector3 stageFogPosition;
    [SerializeField] private Vector3 stageFogRotation;
    [SerializeField] private Vector3 stageFogScale;

    #endregion

    #region Public - Design Parameters
    [Header("Design Parameters")]
    public float colorBackgroundChangeTime = 0.5f;
    /// <summary>
    /// Vertical spacing between consecutive wall pieces, used both for the first layout and when a
    /// wall moves to the far end of its column.
    /// </summary>
    public float wallsDist = 5.12f; //never change
    public float backgroundDist = 5;
    public float ForegroundDist = 7;
    /// <summary>
    /// A piece whose y differs from the camera's by more than this, in either direction, is moved
    /// to the other end of its column.
    /// </summary>
    public float DistanceBound = 20;
    /// <summary>
    /// Y of the first wall; ChangeTileBackground also starts background tiles here.
    /// </summary>
    public float WallTopStartPosition = 8.3f;
    public float ForegroundTopStartPosition = 9.5f;

    [Header("Anchors")]
    public InGameEnvironmentBase[] leftWalls;
    public InGameEnvironmentBase[] rightWalls;
    public PercentageMovement[] LeftForeGroundWalls;
    public PercentageMovement[] RightForeGroundWalls;
    public InGameEnvironmentBase[] BackgroundTiles;
    #endregion

    #region Public - References
    [SerializeField] private GameObject wallsContainer;
    [SerializeField] private GameObject foregroundContainer;
    [SerializeField] private GameObject Vigniete;
    [SerializeField] private GameObject backgroundTilesContainer;
    [SerializeField] private GameObject gradientContainer;
    [SerializeField] private MeshRenderer meshRenderers;
    [SerializeField] private SpriteRenderer backgroundImage;
    [SerializeField] private Transform backgroundParticlesContainer;
    [SerializeField] private MovingBg movingBg;
    [SerializeField] private SpriteRenderer[] gradientSpriters;
    #endregion

    #region Public - Do not touch
    [Header("Do not touch this")]
    public Camera mainCam;
    #endregion

    #region Private
    private int currentBackgroundIndex = 0;
    /// <summary>
    /// Running counters fed to the sprite pickers; the left and right counters are only ever
    /// changed together, so they stay equal.
    /// </summary>
    private int currentWallLeftIndex = 0;
    private int currentWallRightIndex = 0;
    private int currentForegroundLeftIndex = 0;
    private int currentForegroundRightIndex = 0;
    private int currentBgTintIndex = 0;
    /// <summary>
    /// Score at which the next tint layer step happens, taken from the skin's GetNextTintScore.
    /// </summary>
    private int nextBgMaxScoreTint = 0;
    /// <summary>
    /// Sorting order passed to walls: 1 when the skin puts walls in front, otherwise -1.
    /// </summary>
    private int zPosition = 1;
    private ParticleSystem backgroundParticles;
    /// <summary>
    /// World x of the left wall column; the right column uses its negation.
    /// </summary>
    private float leftXPosition;
    private Transform cameraPosition;

    /// <summary>
    /// Threshold whose sprite and colour recycled background tiles receive.
    /// </summary>
    private BackgroundColorThreshold currentBackgroundThreshold;
    private EnvironmentSkin currentSkin;

    /// <summary>
    /// Fade state (start time, flag and the two end colours), written by the fade starters and read
    /// by CheckBackgroundAnimation.
    /// </summary>
    private float startChangeBgTime;
    private bool isCameraChagingColor;
    private Color startColor;
    private Color endColor;
    /// <summary>
    /// Last settled gradient colour, which is where the next gradient fade starts.
    /// </summary>
    private Color currentColor;
    /// <summary>
    /// Index into the skin's backgroundColors that the score has reached; it is kept across skin
    /// changes.
    /// </summary>
    private int currentColorIndex;
    #endregion

    #region Unity Methods   
    private void Awake()
    {
        cameraPosition = mainCam.transform;
        // Viewport point (0,0) is the bottom-left corner, so this is the screen's left edge moved
        // 0.9 units inward.
        leftXPosition = mainCam.ViewportToWorldPoint(Vector3.zero).x + 0.9f;

        // Requires ActionsController.Instance to exist by the time this Awake runs.
        ActionsController.Instance.onChangeSettings += OnChangeSettings;
        ActionsController.Instance.onChangeEnvironmentSkin += OnEnvironmentChanged;
        ActionsController.Instance.onCurrentScoreChanged += OnCollectPoints;
        ActionsController.Instance.onStartGame += OnStartGame;
        ActionsController.Instance.afterLevelLoaded += AfterLevelLoaded;
    }

    /// <summary>
    /// Rebuilds the skin's particle effect after a level load and replaces any previous instance;
    /// it reads currentSkin, so a skin has to have been applied first.
    /// </summary>
    private void AfterLevelLoaded()
    {
        if (backgroundParticles != null)
        {
            Destroy(backgroundParticles.gameObject);
        }

        if (currentSkin.backgroundParticles != null)
        {
            backgroundParticles = Instantiate(currentSkin.backgroundParticles);
            // Parented under the container and zeroed locally so the effect sits at the
            // container's origin.
            backgroundParticles.transform.SetParent(backgroundParticlesContainer);
            backgroundParticles.transform.localPosition = Vector3.zero;
            backgroundParticles.Play();
        }
    }

    /// <summary>
    /// Places every wall and foreground piece from the top of the column down, choosing sprites in
    /// order, and then resets the counters.
    /// </summary>
    private void Init()
    {
        if (currentSkin == null)
        {
            Debug.LogError("[EnvironmentManager] There is no skin attached");
            return;
        }

        GameObject fogObj = meshRenderers.gameObject;
        if (!DesignData.Instance.Settings.IsStageGame)
        {
            fogObj.transform.localPosition = normalFogPosition;
            fogObj.transform.localRotation = Quaternion.Euler(normalFogRotation);
            fogObj.transform.localScale = normalFogScale;
        }
        else
        {
            fogObj.transform.localPosition = stageFogPosition;
            fogObj.transform.localRotation = Quaternion.Euler(stageFogRotation);
            fogObj.transform.localScale = stageFogScale;
        }

        meshRenderers.gameObject.SetActive(DesignData.Instance.Settings.useFog);

        currentWallRightIndex = 0;
        currentWallLeftIndex = 0;
        currentForegroundLeftIndex = 0;
        currentForegroundRightIndex = 0;
        currentBackgroundIndex = 0;
        currentBgTintIndex = 0;
        // Resetting the tint index here restarts the tint steps from the first threshold score.
        nextBgMaxScoreTint = currentSkin.GetNextTintScore(currentBgTintIndex);

        #region Wall Anchors Management
        if (currentSkin.WallsSkin.Length > 0)
        {
            wallsContainer.SetActive(true);
            for (int i = 0; i < leftWalls.Length; i++)
            {
                // Example with the defaults: a top of 8.3 and spacing of 5.12 put pieces 0, 1 and
                // 2 at y 8.3, 3.18 and -1.94, and each right wall mirrors its x about 0.
                leftWalls[i].transform.position = new Vector3(leftXPosition, WallTopStartPosition - (wallsDist * i), 0);
                rightWalls[i].transform.position = new Vector3(-leftXPosition, WallTopStartPosition - (wallsDist * i), 0);
                // During layout the counters run 0, 1, 2 and so on, so pieces take table entries
                // in order.
                rightWalls[i].Init(GetNextWallSprite(false, currentWallRightIndex), zPosition);
                leftWalls[i].Init(GetNextWallSprite(true, currentWallLeftIndex), zPosition);
                currentWallRightIndex++;
                currentWallLeftIndex++;
            }
        }
        else
        {
            wallsContainer.SetActive(false);
        }
        #endregion

        #region Foreground Anchors Management
        if (currentSkin.ForegroundSkin.Length > 0)
        {
            foregroundContainer.SetActive(true);
            for (int i = 0; i < LeftForeGroundWalls.Length; i++)
            {
                LeftForeGroundWalls[i].transform.position = new Vector3(leftXPosition, ForegroundTopStartPosition - (ForegroundDist * i), 0);
                RightForeGroundWalls[i].transform.position = new Vector3(-leftXPosition, ForegroundTopStartPosition - (ForegroundDist * i), 0);
                // Foreground pieces get sorting order 2; PercentageMovement's override ignores the
                // value passed and uses 2 anyway.
                RightForeGroundWalls[i].Init(GetNextForeGroundSprite(false, currentForegroundLeftIndex), 2);
                LeftForeGroundWalls[i].Init(GetNextForeGroundSprite(true, currentForegroundRightIndex), 2);
                currentForegroundLeftIndex++;
                currentForegroundRightIndex++;
            }
        }
        else
        {
            foregroundContainer.SetActive(false);
        }
        #endregion

        // After layout the counters go back to 0, so recycling counts from 0 rather than from the
        // array length: moving a piece up uses the counter as it is and then increments it, and
        // moving a piece down uses the counter minus the array length and then decrements it.
        currentWallRightIndex = 0;
        currentWallLeftIndex = 0;
        currentForegroundLeftIndex = 0;
        currentForegroundRightIndex = 0;
        currentBackgroundIndex = 0;

        // Runs one recycle pass over the background tiles right away, so tiles that are far from
        // the camera at reset get moved.
        CheckBackground();
    }
    #endregion

    #region Callbacks        
    /// <summary>
    /// The order matters: broadcasting the settings' skin lets OnEnvironmentChanged set currentSkin
    /// before Init uses it. Settings with no skin leave everything as it is.
    /// </summary>
    private void OnChangeSettings()
    {
        if (DesignData.Instance.Settings.environmentSkin == null)
            return;

        ActionsController.Instance.SendOnChangeEnvironmentSkin(DesignData.Instance.Settings.environmentSkin);
        Init();
    }

    /// <summary>
    /// Applies a skin's visuals: particles, background image, which background container is shown,
    /// the current score colour, the vignette and the wall sorting order. Static backgrounds show
    /// neither container.
    /// </summary>
    private void OnEnvironmentChanged(EnvironmentSkin _environment)
    {
        currentSkin = _environment;

        if (currentSkin == null)
        {
            Debug.LogError("[EnvironmentManager] Trying to apply a null Environemtn Skin");
            return;
        }

        // Both containers are hidden first, so only the one that matches the new background type
        // is shown again below.
        gradientContainer.SetActive(false);
        backgroundTilesContainer.SetActive(false);

        if(backgroundParticles != null)
        {
            Destroy(backgroundParticles.gameObject);
        }

        if (currentSkin.backgroundParticles != null)
        {
            backgroundParticles = Instantiate(currentSkin.backgroundParticles);
            backgroundParticles.transform.SetParent(backgroundParticlesContainer);
            backgroundParticles.transform.localPosition = Vector3.zero;
            backgroundParticles.Play();
        }

        if (backgroundImage != null)
        {
            backgroundImage.gameObject.SetActive(DesignData.Instance.Settings.useBackgroundImage);
            backgroundImage.sprite = currentSkin.backgroundImage;
        }
        
        if (currentSkin.backgroundType == BackgroundType.Gradient)
        {
            gradientContainer.SetActive(true);
        }
        else if(currentSkin.backgroundType == BackgroundType.Tile)
        {
            backgroundTilesContainer.SetActive(true);
        }

        // Reapplies the colour for the current score stage under the new skin; if the kept index
        // is past the end of the new skin's list, it is ignored.
        ChangeBackgroundColor(currentColorIndex);
        Vigniete.SetActive(DesignData.Instance.Settings.useVigniete);
        zPosition = currentSkin.WallsInFront == true ? 1 : -1;
    }

    private void OnStartGame(LevelInfo _level, bool _fromMain)
    {
        // Returns to the first colour threshold and zeroes the tint counter.
        currentColorIndex = 0;
        currentBgTintIndex = 0;
        ChangeBackgroundColor(currentColorIndex);
    }

    /// <summary>
    /// Advances at most one colour threshold per call. With thresholds at 0, 10 and 25 points, a
    /// jump from 5 to 30 moves only to index 1; index 2 follows on the next call with at least 25
    /// points.
    /// </summary>
    private void OnCollectPoints(int _points)
    {
        if (currentSkin.backgroundColors.Count > currentColorIndex + 1)
        {
            if (currentSkin.backgroundColors[currentColorIndex + 1].pointsToChange <= _points)
            {
                StartChangeBackgroundColor(currentColorIndex + 1);
                currentColorIndex++;
            }
        }

        // Tint steps also advance at most once per call, and the colours returned for this score
        // are handed to the level loader.
        if (currentSkin.tintLayers.Count > 0 && _points >= nextBgMaxScoreTint)
        {
            GameManager.Instance.levelLoader.UpdateLayersVisual(currentSkin.GetScoreColors(_points));
            currentBgTintIndex++;
            nextBgMaxScoreTint = currentSkin.GetNextTintScore(currentBgTintIndex);
        }
    }

    public void ResetPosition()
    {
        Init();
    }
    #endregion

    #region Update
    /// <summary>
    /// The fade advances before the null-skin check and outside play, so a running fade completes
    /// in any player state. Recycling runs only while the player is INGAME, and only for the layers
    /// the skin has.
    /// </summary>
    void Update()
    {
        CheckBackgroundAnimation();

        if (currentSkin == null)
            return;

        if (PlayerController.playerState == PlayerState.INGAME)
        {
            if (currentSkin.WallsSkin.Length > 0)
                CheckWalls();

            if (currentSkin.ForegroundSkin.Length > 0)
                CheckForeGround();

            //only works for tiles
            if (currentSkin.backgroundType == BackgroundType.Tile)
                CheckBackground();
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Maps a counter to a sprite: the counter is wrapped into the table using the absolute
    /// remainder, so negative counters work, and the table value is used as the sprite index.
    /// Example: with a table of length 4, counter -6 gives -6 % 4 = -2, absolute 2, so entry 2 is
    /// used; counter 6 also gives entry 2.
    /// </summary>
    private Sprite GetNextWallSprite(bool _left, int _index)
    {
        if (_left)
            return currentSkin.WallsSkin[LeftRandomNumbers[Mathf.Abs(_index % LeftRandomNumbers.Length)]];
        else
            return currentSkin.WallsSkin[RightRandomNumbers[Mathf.Abs(_index % RightRandomNumbers.Length)]];
    }

    /// <summary>
    /// Same mapping as GetNextWallSprite, using the same tables over the foreground sprite list.
    /// </summary>
    private Sprite GetNextForeGroundSprite(bool _left, int _index)
    {
        if (_left)
            return currentSkin.ForegroundSkin[LeftRandomNumbers[Mathf.Abs(_index % LeftRandomNumbers.Length)]];
        else
            return currentSkin.ForegroundSkin[RightRandomNumbers[Mathf.Abs(_index % RightRandomNumbers.Length)]];
    }

    /// <summary>
    /// Static and Gradient skins fade to the threshold's colour. Tile skins only store the
    /// threshold, so the new look appears as tiles are recycled. Other types do nothing.
    /// </summary>
    public void StartChangeBackgroundColor(int _index)
    {
        switch (currentSkin.backgroundType)
        {
            case BackgroundType.Static:
                ChangeStaticBackground(currentSkin.backgroundColors[_index]);
                break;
            case BackgroundType.Gradient:
                ChangeGradientBackground(currentSkin.backgroundColors[_index].color);
                break;
            case BackgroundType.Tile:
                currentBackgroundThreshold = currentSkin.backgroundColors[_index];
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fades to any given colour; Tile skins are ignored.
    /// </summary>
    public void DebugChangeBackgroundColor(Color _color)
    {
        if(currentSkin.backgroundType == BackgroundType.Gradient)
            ChangeGradientBackground(_color);
        else if(currentSkin.backgroundType == BackgroundType.Static)
            ChangeStaticBackground(_color);
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// The fade starts from currentColor, which only changes when a fade finishes or
    /// ChangeBackgroundColor(int) sets a gradient colour, so a fade started during another one
    /// begins from that value rather than from the colour on screen.
    /// </summary>
    public void ChangeGradientBackground(Color _color)
    {
        startChangeBgTime = Time.time;
        isCameraChagingColor = true;
        startColor = currentColor;
        endColor = _color;
    }

    /// <summary>
    /// Returns without any change when no MovingBg is assigned. Otherwise it lays out all tiles in
    /// a column at x 0, from WallTopStartPosition downward and spaced backgroundDist apart, each
    /// with the threshold's sprite and colour at sorting order -2, which is below the walls' 1 or
    /// -1 and the foreground's 2.
    /// </summary>
    public void ChangeTileBackground(BackgroundColorThreshold _threshold)
    {
        if (movingBg == null)
        {
            return;
        }

        currentBackgroundThreshold = _threshold;

        for (int i = 0; i < BackgroundTiles.Length; i++)
        {
            BackgroundTiles[i].transform.position = new Vector3(0, WallTopStartPosition - (backgroundDist * i), 0);
            BackgroundTiles[i].Init(_threshold.spriteIfTile, _threshold.color, -2);
            currentBackgroundIndex++;
        }
    }

    private void ChangeStaticBackground(BackgroundColorThreshold _threshold)
    {
        ChangeStaticBackground(_threshold.color);
    }

    /// <summary>
    /// Starts from the camera's current background colour, so a fade started during another one
    /// continues from what is on screen.
    /// </summary>
    private void ChangeStaticBackground(Color _color)
    {
        startChangeBgTime = Time.time;
        isCameraChagingColor = true;
        startColor = Camera.main.backgroundColor;
        endColor = _color;
    }

    /// <summary>
    /// Applies one frame of a fade. For Static, it sets the camera colour and, on every call, swaps
    /// the fog material for the DesignData settings skin's material of the same name when one
    /// exists. For any other type, it tints every gradient child, and each child needs a
    /// SpriteRenderer.
    /// </summary>
    private void ChangeBackgroundColor(Color _color)
    {
        if (currentSkin.backgroundType == BackgroundType.Static)
        {
            Camera.main.backgroundColor = _color;
            Material mat = DesignData.Instance.Settings.environmentSkin.GetMaterial(meshRenderers.sharedMaterial.name);
            if (mat != null)
            {
                meshRenderers.sharedMaterial = mat;
            }            
        }
        else
        {
            for (int i = 0; i < gradientContainer.transform.childCount; i++)
            {
                gradientContainer.transform.GetChild(i).GetComponent<SpriteRenderer>().color = _color;
            }
        }
    }

    /// <summary>
    /// Applies a threshold by index; an out-of-range index, including any index on an empty list,
    /// does nothing. Static starts a fade, Gradient sets the colour at once and records it as
    /// currentColor, and Tile lays out the tiles again.
    /// </summary>
    private void ChangeBackgroundColor(int _thresholdIndex)
    {
        BackgroundColorThreshold threshold;
        if (_thresholdIndex >= 0 && currentSkin.backgroundColors.Count > _thresholdIndex)
        {
            threshold = currentSkin.backgroundColors[_thresholdIndex];
        }
        else
        {
            return;
        }

        if (currentSkin.backgroundType == BackgroundType.Static)
        {
            ChangeStaticBackground(threshold);
        }
        else if (currentSkin.backgroundType == BackgroundType.Gradient)
        {
            for (int i = 0; i < gradientContainer.transform.childCount; i++)
            {
                gradientContainer.transform.GetChild(i).GetComponent<SpriteRenderer>().color = threshold.color;
            }
            currentColor = threshold.color;
        }
        else if (currentSkin.backgroundType == BackgroundType.Tile)
        {
            ChangeTileBackground(threshold);
        }
    }
    #endregion

    #region Background Position Checker
    /// <summary>
    /// Elapsed time divided by the duration gives the fade position, and Color.Lerp clamps it to
    /// 0..1. Example: a 0.5 s duration with 0.2 s elapsed gives 0.4. Once the position reaches 1,
    /// the final colour has been applied; it is stored as currentColor and the fade stops.
    /// </summary>
    private void CheckBackgroundAnimation()
    {
        if (isCameraChagingColor)
        {
            float timeRatio = (Time.time - startChangeBgTime);
            float lerpValue = timeRatio / colorBackgroundChangeTime;
            ChangeBackgroundColor(Color.Lerp(startColor, endColor, lerpValue));
            if (lerpValue >= 1)
            {
                currentColor = endColor;
                isCameraChagingColor = false;
            }            
        }
    }

    /// <summary>
    /// Recycles background tiles in the same way as CheckWalls, with backgroundDist spacing and the
    /// current threshold's sprite and colour, and without sprite counters.
    /// </summary>
    private void CheckBackground()
    {
        for (int i = 0; i < BackgroundTiles.Length; i++)
        {
            // A tile far above the camera, after the camera has moved down, goes one spacing below
            // its predecessor in the array, with index 0 wrapping to the last. Example: tiles at
            // 8.3, 3.3 and -1.7, spacing 5, bound 20 and the camera at -15: tile 0 is 23.3 above,
            // so it moves to -6.7.
            if (BackgroundTiles[i].transform.position.y - cameraPosition.position.y > DistanceBound)
            {
                if (i == 0)
                {
                    BackgroundTiles[i].transform.position = new Vector3(BackgroundTiles[i].transform.position.x, BackgroundTiles[BackgroundTiles.Length - 1].transform.position.y - backgroundDist, BackgroundTiles[i].transform.position.z);
                }
                else
                {
                    BackgroundTiles[i].transform.position = new Vector3(BackgroundTiles[i].transform.position.x, BackgroundTiles[i - 1].transform.position.y - backgroundDist, BackgroundTiles[i].transform.position.z);
                }

                BackgroundTiles[i].Init(currentBackgroundThreshold.spriteIfTile, currentBackgroundThreshold.color, -2);
                currentBackgroundIndex++;
            }
            else if (BackgroundTiles[i].transform.position.y - cameraPosition.position.y < -DistanceBound)
            {
                // A tile far below the camera goes one spacing above its successor, with the last
                // index wrapping to index 0.
                if (i == BackgroundTiles.Length - 1)
                {
                    BackgroundTiles[i].transform.position = new Vector3(BackgroundTiles[i].transform.position.x, BackgroundTiles[0].transform.position.y + backgroundDist, BackgroundTiles[i].transform.position.z);
                }
                else
                {
                    BackgroundTiles[i].transform.position = new Vector3(BackgroundTiles[i].transform.position.x, BackgroundTiles[i + 1].transform.position.y + backgroundDist, BackgroundTiles[i].transform.position.z);
                }

                BackgroundTiles[i].Init(currentBackgroundThreshold.spriteIfTile, currentBackgroundThreshold.color, -2);
                currentBackgroundIndex++;
            }
        }
    }

    #endregion

    #region Foreground Position Checker
    /// <summary>
    /// Recycles foreground pairs just as CheckWalls does, with ForegroundDist spacing; only the
    /// left piece's distance is tested, and the right piece with the same index follows it.
    /// </summary>
    private void CheckForeGround()
    {
        for (int i = 0; i < LeftForeGroundWalls.Length; i++)
        {
            if (LeftForeGroundWalls[i].transform.position.y - cameraPosition.position.y > DistanceBound)
            {
                if (i == 0)
                {
                    LeftForeGroundWalls[i].transform.position = new Vector3(LeftForeGroundWalls[i].transform.position.x, LeftForeGroundWalls[LeftForeGroundWalls.Length - 1].transform.position.y - ForegroundDist, LeftForeGroundWalls[i].transform.position.z);
                    RightForeGroundWalls[i].transform.position = new Vector3(RightForeGroundWalls[i].transform.position.x, RightForeGroundWalls[RightForeGroundWalls.Length - 1].transform.position.y - ForegroundDist, RightForeGroundWalls[i].transform.position.z);
                }
                else
                {
                    LeftForeGroundWalls[i].transform.position = new Vector3(LeftForeGroundWalls[i].transform.position.x, LeftForeGroundWalls[i - 1].transform.position.y - ForegroundDist, LeftForeGroundWalls[i].transform.position.z);
                    RightForeGroundWalls[i].transform.position = new Vector3(RightForeGroundWalls[i].transform.position.x, RightForeGroundWalls[i - 1].transform.position.y - ForegroundDist, RightForeGroundWalls[i].transform.position.z);
                }
                RightForeGroundWalls[i].Init(GetNextForeGroundSprite(false, currentForegroundRightIndex - RightForeGroundWalls.Length), 2);
                LeftForeGroundWalls[i].Init(GetNextForeGroundSprite(true, currentForegroundLeftIndex - LeftForeGroundWalls.Length), 2);
                currentForegroundLeftIndex--;
                currentForegroundRightIndex--;
            }
            else if (LeftForeGroundWalls[i].transform.position.y - cameraPosition.position.y < -DistanceBound)
            {
                if (i == LeftForeGroundWalls.Length - 1)
                {
                    LeftForeGroundWalls[i].transform.position = new Vector3(LeftForeGroundWalls[i].transform.position.x, LeftForeGroundWalls[0].transform.position.y + ForegroundDist, LeftForeGroundWalls[i].transform.position.z);
                    RightForeGroundWalls[i].transform.position = new Vector3(RightForeGroundWalls[i].transform.position.x, RightForeGroundWalls[0].transform.position.y + ForegroundDist, RightForeGroundWalls[i].transform.position.z);
                }
                else
                {
                    LeftForeGroundWalls[i].transform.position = new Vector3(LeftForeGroundWalls[i].transform.position.x, LeftForeGroundWalls[i + 1].transform.position.y + ForegroundDist, LeftForeGroundWalls[i].transform.position.z);
                    RightForeGroundWalls[i].transform.position = new Vector3(RightForeGroundWalls[i].transform.position.x, RightForeGroundWalls[i + 1].transform.position.y + ForegroundDist, RightForeGroundWalls[i].transform.position.z);
                }

                RightForeGroundWalls[i].Init(GetNextForeGroundSprite(false, currentForegroundRightIndex), 2);
                LeftForeGroundWalls[i].Init(GetNextForeGroundSprite(true, currentForegroundLeftIndex), 2);
                currentForegroundLeftIndex++;
                currentForegroundRightIndex++;
            }

        }
    }
    #endregion

    #region Wall Position Checker

    /// <summary>
    /// Only left walls are tested; each right wall moves along with the left wall of the same
    /// index, placed relative to its own right-side neighbour.
    /// </summary>
    private void CheckWalls()
    {
        for (int i = 0; i < leftWalls.Length; i++)
        {
            // Example: 3 walls at 8.3, 3.18 and -1.94, bound 20 and the camera at -15: wall 0 is
            // 23.3 above, so it goes to -1.94 - 5.12 = -7.06, below wall 2.
            if (leftWalls[i].transform.position.y - cameraPosition.position.y > DistanceBound)
            {
                if (i == 0)
                {
                    leftWalls[i].transform.position = new Vector3(leftWalls[i].transform.position.x, leftWalls[leftWalls.Length - 1].transform.position.y - wallsDist, leftWalls[i].transform.position.z);
                    rightWalls[i].transform.position = new Vector3(rightWalls[i].transform.position.x, rightWalls[rightWalls.Length - 1].transform.position.y - wallsDist, rightWalls[i].transform.position.z);
                }
                else
                {
                    leftWalls[i].transform.position = new Vector3(leftWalls[i].transform.position.x, leftWalls[i - 1].transform.position.y - wallsDist, leftWalls[i].transform.position.z);
                    rightWalls[i].transform.position = new Vector3(rightWalls[i].transform.position.x, rightWalls[i - 1].transform.position.y - wallsDist, rightWalls[i].transform.position.z);
                }
                // The counters start at 0 after Init, so with 3 walls the first downward move uses
                // counter -3, which the picker maps to table entry 3 % table length.
                rightWalls[i].Init(GetNextWallSprite(false, currentWallLeftIndex - rightWalls.Length), zPosition);
                leftWalls[i].Init(GetNextWallSprite(true, currentWallRightIndex - leftWalls.Length), zPosition);
                currentWallLeftIndex--;
                currentWallRightIndex--;
            }
            else if (leftWalls[i].transform.position.y - cameraPosition.position.y < -DistanceBound)
            {
                if (i == leftWalls.Length - 1)
                {
                    leftWalls[i].transform.position = new Vector3(leftWalls[i].transform.position.x, leftWalls[0].transform.position.y + wallsDist, leftWalls[i].transform.position.z);
                    rightWalls[i].transform.position = new Vector3(rightWalls[i].transform.position.x, rightWalls[0].transform.position.y + wallsDist, rightWalls[i].transform.position.z);
                }
                else
                {
                    leftWalls[i].transform.position = new Vector3(leftWalls[i].transform.position.x, leftWalls[i + 1].transform.position.y + wallsDist, leftWalls[i].transform.position.z);
                    rightWalls[i].transform.position = new Vector3(rightWalls[i].transform.position.x, rightWalls[i + 1].transform.position.y + wallsDist, rightWalls[i].transform.position.z);
                }
                // The right wall uses the right counter here and the left counter on the downward
                // branch; since the two are always equal, the choice does not change the result.
                rightWalls[i].Init(GetNextWallSprite(false, currentWallRightIndex), zPosition);
                leftWalls[i].Init(GetNextWallSprite(true, currentWallLeftIndex), zPosition);
                currentWallRightIndex++;
                currentWallLeftIndex++;
            }
        }
    }
    #endregion
}
