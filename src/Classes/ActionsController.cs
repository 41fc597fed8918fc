/*
 * Carries the game's events between the code that causes them and the code that reacts, with one
 * Send method for each event and one live instance reached through Instance. Listeners subscribe
 * with += on Instance; each Send method raises its event for the current subscribers in the order
 * they subscribed, and does nothing when there are none. Only the soft currency send changes saved
 * state before raising its event, so the other sends have no effect beyond their listeners.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's events: each SendX fires its event to whoever listens.
/// </summary>
public class ActionsController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake that finds no live instance; reads made before that Awake has run
    /// give null.
    /// </summary>
    public static ActionsController Instance
    {
        get;
        private set;
    }

    #region Events
    // Input and shooting
    public event Action onTap;
    /// <summary>
    /// As events, these can only be added to or removed from outside this class; raising them goes
    /// through the Send methods, so a new event needs its own Send method.
    /// </summary>
    public event Action onShoot;
    public event Action onHitRing;
    public event Action onHitSidePerfect;
    public event Action onNormalPacePerfectHit;
    public event Action onResetArrowPosition;
    public event Action onResetArrowPace;

    // Level
    public event Action onChangeCircle;
    public event Action onChangeLayer;
    public event Action onChangeCrust;
    public event Action<Transform> onChangeTarget;
    public event Action<Transform> onSetFirstTarget;
    public event Action onLevelLoaded;
    public event Action afterLevelLoaded;
    public event Action<int> onLevelProgressionIncreased;
    public event Action onChangeStageProgress;
    public event Action<LevelInfo, bool> onStartGame;
    public event Action onFinishLevel;
    public event Action onFinishStage;
    public event Action afterFinishLevel;
    public event Action onGamePlayed;
    public event Action<int> onPlayerDeath;
    public event Action onUseContinue;

    // Camera
    public event Action<Vector3, bool> onUpdateCameraPosition;
    public event Action<Vector3> onFinishCameraAnim;
    public event Action<bool> onSetTopBounding;
    public event Action<bool> onSetBottomBounding;
    public event Action<bool> onSetLeftBounding;
    public event Action<bool> onSetRightBounding;

    // Fever
    public event Action<FeverInfo> onPerfectScore;
    public event Action<bool> onChangeInvincibility;
    public event Action onInvincibilityBlink;
    public event Action onActivateFeverFour;
    public event Action<bool> onFeverMode;

    // Score
    public event Action<int> onPlayerCollectPoints;
    public event Action<int> onCurrentScoreChanged;
    public event Action<int> onSoftCurrencyChanged;
    public event Action onScore;
    public event Action onBestScore;
    public event Action onHitMessage;

    // Skins, player and settings
    public event Action<EnvironmentSkin> onChangeEnvironmentSkin;
    public event Action<PlayerSkin> onChangePlayerSkin;
    public event Action<BasePlayer> onPlayerChanged;
    public event Action onUnlockChar;
    public event Action onChangeSettings;
    public event Action<string> onCohortChanged;
    public event Action onRemoveAdsPurchased;

    // UI
    public event Action onPlayButtonSound;
    public event Action<string> onButtonEvent;
    public event Action<string> onCrossPromotionLink;
    #endregion

    /// <summary>
    /// A later copy destroys its whole GameObject, not only this component, so other components on
    /// that object go with it; Unity carries out Destroy after the current frame's update.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    #region Input and shooting
    public void SendOnTap()
    {
        // As in every Send method, ?. reads the delegate once, so with no subscribers nothing
        // runs; a listener that throws stops the listeners after it, and the exception reaches the
        // caller.
        onTap?.Invoke();
    }

    public void SendOnShoot()
    {
        onShoot?.Invoke();
    }

    public void SendOnHitRing()
    {
        onHitRing?.Invoke();
    }

    public void SendOnHitSidePerfect()
    {
        onHitSidePerfect?.Invoke();
    }

    public void SendOnNormalPacePerfectHit()
    {
        onNormalPacePerfectHit?.Invoke();
    }

    public void SendOnResetArrowPosition()
    {
        onResetArrowPosition?.Invoke();
    }

    public void SendOnResetArrowPace()
    {
        onResetArrowPace?.Invoke();
    }
    #endregion

    #region Level
    public void SendOnChangeCircle()
    {
        onChangeCircle?.Invoke();
    }

    public void SendOnChangeLayer()
    {
        onChangeLayer?.Invoke();
    }

    public void SendOnChangeCrust()
    {
        onChangeCrust?.Invoke();
    }

    public void SendOnChangeTarget(Transform _target)
    {
        onChangeTarget?.Invoke(_target);
    }

    public void SendOnSetFirstTarget(Transform _target)
    {
        onSetFirstTarget?.Invoke(_target);
    }

    /// <summary>
    /// Raises only onLevelLoaded; afterLevelLoaded goes out through its own method, so the two
    /// arrive in whatever order the callers send them.
    /// </summary>
    public void SendOnLevelLoaded()
    {
        onLevelLoaded?.Invoke();
    }

    public void SendAfterLevelLoaded()
    {
        afterLevelLoaded?.Invoke();
    }

    /// <summary>
    /// The one way to raise onLevelProgressionIncreased; the int is the caller's progression,
    /// passed on unchanged.
    /// </summary>
    public void SendOLevelnProgressionIncreased(int _progression)
    {
        onLevelProgressionIncreased?.Invoke(_progression);
    }

    public void SendOnChangeStageProgress()
    {
        onChangeStageProgress?.Invoke();
    }

    /// <summary>
    /// Both arguments go to every listener unchanged; this class keeps no record of the level
    /// started.
    /// </summary>
    public void SendOnStartGame(LevelInfo _level, bool _fromMain)
    {
        onStartGame?.Invoke(_level, _fromMain);
    }

    public void SendOnFinishLevel()
    {
        onFinishLevel?.Invoke();
    }

    public void SendOnFinishStage()
    {
        onFinishStage?.Invoke();
    }

    public void SendAfterFinishLevel()
    {
        afterFinishLevel?.Invoke();
    }

    public void SendOnGamePlayed()
    {
        onGamePlayed?.Invoke();
    }

    /// <summary>
    /// Listeners get the layer index the caller passes, not a count of deaths.
    /// </summary>
    public void SendPlayerDeath(int _layerIndex)
    {
        onPlayerDeath?.Invoke(_layerIndex);
    }

    public void SendOnUseContinue()
    {
        onUseContinue?.Invoke();
    }
    #endregion

    #region Camera
    public void SendOnUpdateCameraPosition(Vector3 _position, bool _instant)
    {
        onUpdateCameraPosition?.Invoke(_position, _instant);
    }

    public void SendOnFinishCameraAnim(Vector3 _zoom)
    {
        onFinishCameraAnim?.Invoke(_zoom);
    }

    public void SendOnSetTopBounding(bool _on)
    {
        onSetTopBounding?.Invoke(_on);
    }

    public void SendOnSetBottomBounding(bool _on)
    {
        onSetBottomBounding?.Invoke(_on);
    }

    public void SendOnSetLeftBounding(bool _on)
    {
        onSetLeftBounding?.Invoke(_on);
    }

    public void SendOnSetRightBounding(bool _on)
    {
        onSetRightBounding?.Invoke(_on);
    }
    #endregion

    #region Fever
    /// <summary>
    /// FeverInfo is a struct, so each listener gets its own copy; changes a listener makes to it
    /// reach neither the sender nor the other listeners.
    /// </summary>
    public void SendPerfectScore(FeverInfo _fever)
    {
        onPerfectScore?.Invoke(_fever);
    }

    public void SendOnChangeInvincibiltiy(bool _on)
    {
        onChangeInvincibility?.Invoke(_on);
    }

    public void SendOnInvincibilityBlink()
    {
        onInvincibilityBlink?.Invoke();
    }

    public void SendOnActivateFeverFour()
    {
        onActivateFeverFour?.Invoke();
    }

    public void SendOnFeverMode(bool _on)
    {
        onFeverMode?.Invoke(_on);
    }
    #endregion

    #region Score
    /// <summary>The player earned points (a layer passed, a perfect hit): the run's score keeper adds them.</summary>
    public void SendPlayerCollectPoints(int _points)
    {
        onPlayerCollectPoints?.Invoke(_points);
    }

    /// <summary>The run's score is now _score.</summary>
    public void SendOnCurrentScoreChanged(int _score)
    {
        onCurrentScoreChanged?.Invoke(_score);
    }

    /// <summary>The player collected soft currency: it is saved, and the new total is sent.</summary>
    public void SendOnPlayerCollectSoftCurrency(int _softCurrency)
    {
        // The saved total changes before the event fires, so listeners read the new value both
        // from the argument and from savedData: 120 saved plus 30 collected sends 150, and a
        // negative amount lowers it the same way. This needs GameManager.Instance and its userData
        // set, or it throws before any listener runs.
        GameManager.Instance.userData.savedData.SoftCurrency += _softCurrency;
        // Unlike onPlayerCollectPoints, which carries the points just earned, this event carries
        // the total read back after the add.
        onSoftCurrencyChanged?.Invoke(GameManager.Instance.userData.savedData.SoftCurrency);
    }

    public void SendOnScore()
    {
        onScore?.Invoke();
    }

    public void SendOnBestScore()
    {
        onBestScore?.Invoke();
    }

    public void SendOnHitMessage()
    {
        onHitMessage?.Invoke();
    }
    #endregion

    #region Skins, player and settings
    public void SendOnChangeEnvironmentSkin(EnvironmentSkin _skin)
    {
        onChangeEnvironmentSkin?.Invoke(_skin);
    }

    public void SendOnChangePlayerSkin(PlayerSkin _skin)
    {
        onChangePlayerSkin?.Invoke(_skin);
    }

    public void SendOnPlayerChanged(BasePlayer _player)
    {
        onPlayerChanged?.Invoke(_player);
    }

    /// <summary>
    /// Carries no character id; listeners that need the unlocked character must find it themselves.
    /// </summary>
    public void SendOnUnlockChar()
    {
        onUnlockChar?.Invoke();
    }

    public void SendOnChangeSettings()
    {
        onChangeSettings?.Invoke();
    }

    public void SendOnCohortChanged(string _cohortName)
    {
        onCohortChanged?.Invoke(_cohortName);
    }

    public void SendOnRemoveAdsPurchased()
    {
        onRemoveAdsPurchased?.Invoke();
    }
    #endregion

    #region UI
    public void SendPlayButtonSound()
    {
        onPlayButtonSound?.Invoke();
    }

    /// <summary>
    /// Listeners tell buttons apart only by the name string the caller passes.
    /// </summary>
    public void SendOnButtonEvent(string _buttonName)
    {
        onButtonEvent?.Invoke(_buttonName);
    }

    public void SendOnCrossPromotionLink(string _link)
    {
        // Only passes the link on; nothing in this class opens it.
        onCrossPromotionLink?.Invoke(_link);
    }
    #endregion
}
