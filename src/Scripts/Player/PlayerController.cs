using UnityEngine;

/// <summary>
/// The player of the run: creates it, keeps the run's score, hits and pace fever.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerState playerState;

    [Header("Dev Parameters")]
    public CameraFollow cameraFollow;

    [HideInInspector]
    public bool isInvincible;

    /// <summary>The perfect hits in a row at the pace (pace fever).</summary>
    public int PaceFeverTarget { get; private set; }

    private BasePlayer currentPlayer;
    private float lastPaceHitTime;
    private float paceTime;

    private void Awake()
    {
        ActionsController.Instance.onStartGame += OnStartGame;
        ActionsController.Instance.onChangeInvincibility += OnChangeInvincibility;
        ActionsController.Instance.onNormalPacePerfectHit += OnNormalPacePerfectHit;
        ActionsController.Instance.onHitSidePerfect += OnHitSidePerfect;
        ActionsController.Instance.onHitRing += OnHitRing;
        ActionsController.Instance.onPlayerCollectPoints += OnPlayerCollectPoints;
        ActionsController.Instance.onLevelProgressionIncreased += OnLevelProgressionIncreased;
    }

    private void Update()
    {
        //the pace is lost: the arrows go back to their first color
        if (PaceFeverTarget > 0 && !isInvincible && Time.time - lastPaceHitTime > paceTime)
        {
            PaceFeverTarget = 0;
            ActionsController.Instance.SendOnResetArrowPace();
        }
    }

    /// <summary>
    /// Creates the player of the given mechanic (GamePlayerSettings.playerMechanics) in place of the current one.
    /// </summary>
    public void CreatePlayer(PlayerType _playerType)
    {
        if (currentPlayer != null)
        {
            currentPlayer.UnregisterToEvents();
            Destroy(currentPlayer.gameObject);
        }

        BasePlayer _prefab = DesignData.Instance.PlayerSettings.playerMechanics.Find(_player => _player.playerType == _playerType);
        if (_prefab == null)
        {
            Debug.LogError("[PlayerController] There is no player mechanic " + _playerType);
            return;
        }

        currentPlayer = Instantiate(_prefab, DesignData.Instance.PlayerSettings.playerStartPosition, Quaternion.identity, transform);
        currentPlayer.RegisterToEvents();
        currentPlayer.OnCreatePlayer(GameManager.Instance.skinManager.currentSkin);

        ActionsController.Instance.SendOnPlayerChanged(currentPlayer);
    }

    /// <summary>
    /// Continue from checkpoint: the player waits for the tap that resumes the play (ExitIdleState).
    /// </summary>
    public void ResetPlayerFromCheckpoint()
    {
        playerState = PlayerState.IDLE;
        currentPlayer.EnterIdleState();
    }

    public void ExitIdleState()
    {
        playerState = PlayerState.ALIVE;
        currentPlayer.ExitIdleState();
    }

    private void OnStartGame(LevelInfo _level, bool _fromMain)
    {
        PaceFeverTarget = 0;
    }

    private void OnChangeInvincibility(bool _isInvincible)
    {
        isInvincible = _isInvincible;

        if (!_isInvincible)
        {
            PaceFeverTarget = 0;
        }
    }

    #region Score
    private void OnPlayerCollectPoints(int _points)
    {
        CurrentSession _session = GameManager.Instance.userData.currentSession;

        if (GameManager.Instance.levelController.currentLevel.isendless)
        {
            _session.currentEndlessScore += _points;
            ActionsController.Instance.SendOnCurrentScoreChanged(_session.currentEndlessScore);
        }
        else
        {
            _session.currentScore += _points;
            ActionsController.Instance.SendOnCurrentScoreChanged(_session.currentScore);
        }
    }

    private void OnHitRing()
    {
        GameManager.Instance.userData.currentSession.nrOfhitsThisGame++;

        if (DesignData.Instance.Settings.hitYTargets > 0 &&
            GameManager.Instance.userData.currentSession.nrOfhitsThisGame % DesignData.Instance.Settings.hitYTargets == 0)
        {
            ActionsController.Instance.SendOnHitMessage();
        }
    }

    private void OnLevelProgressionIncreased(int _progression)
    {
        GameManager.Instance.userData.currentSession.currentProgression = _progression;
    }
    #endregion

    #region Pace Fever
    private void OnNormalPacePerfectHit()
    {
        RaisePace(DesignData.Instance.Settings.normalPerfectPace, DesignData.Instance.Settings.normalPacePerfectMaxTargets);
    }

    private void OnHitSidePerfect()
    {
        if (DesignData.Instance.Settings.useHitSidePerfect)
        {
            RaisePace(DesignData.Instance.Settings.sidePerfectPace, DesignData.Instance.Settings.sidePerfectMaxTargets);
        }
    }

    /// <summary>
    /// A perfect hit within the pace time of the last one counts one more; a later one starts the count again.
    /// </summary>
    private void RaisePace(float _paceTime, int _maxTargets)
    {
        if (Time.time - lastPaceHitTime > _paceTime)
        {
            PaceFeverTarget = 0;
        }

        PaceFeverTarget = Mathf.Min(PaceFeverTarget + 1, _maxTargets);
        lastPaceHitTime = Time.time;
        paceTime = _paceTime;
    }
    #endregion
}
