/*
 * Base player with virtual hooks for activation, idle, skin changes, input and game events, for
 * subclasses to override. Each frame Update polls touch input and, while the player is alive,
 * turns single-touch phases into OnTap, OnHold and OnEndTap. RegisterToEvents and
 * UnregisterToEvents pair up; registering twice would make each handler run twice per event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BasePlayer : MonoBehaviour
{
    [Header("Design Parameters")]
    public PlayerType playerType;

    [Header("Dev Parameters")]
    public Animation playerAnimation;
    public string deathAnimationName = "deathAnimation";
    public string respawnAnimationName = "respawnAnimation";

    /// <summary>
    /// Activation always plays the respawn animation.
    /// </summary>
    public virtual void ActivatePlayer()
    {
        gameObject.SetActive(true);
        PlayAnimation(respawnAnimationName);
    }

    //Conceptual methods
    public virtual void DeactivatePlayer()
    {
        gameObject.SetActive(false);
    }

    public virtual void EnterIdleState()
    {
        gameObject.SetActive(true);
    }

    public virtual void ExitIdleState()
    {
    }

    public virtual void OnCreatePlayer(PlayerSkin _skin)
    {

    }

    //Inputs
    protected virtual void OnTap()
    {
    }

    protected virtual void OnHold()
    {
    }

    protected virtual void OnEndTap()
    {
    }

    //UpdateData
    protected virtual void OnFinishLevel()
    {

    }

    /// <summary>
    /// The layer index is unused here; subclasses can use it.
    /// </summary>
    protected virtual void OnPlayerDeath(int _layerIndex)
    {
        PlayAnimation(deathAnimationName);
    }

    public virtual void OnChangePlayerSkin(PlayerSkin _skin)
    {

    }

    //End conceptual methods

    protected virtual void Update()
    {
        CheckInput();
    }

    public virtual void RegisterToEvents()
    {
        ActionsController.Instance.onPlayerDeath += OnPlayerDeath;
        ActionsController.Instance.onFinishLevel += OnFinishLevel;
        ActionsController.Instance.onChangePlayerSkin += OnChangePlayerSkin;
    }

    public virtual void UnregisterToEvents()
    {
        ActionsController.Instance.onPlayerDeath -= OnPlayerDeath;
        ActionsController.Instance.onFinishLevel -= OnFinishLevel;
        ActionsController.Instance.onChangePlayerSkin -= OnChangePlayerSkin;
    }

    /// <summary>
    /// Does nothing when no Animation is set or it has no clip by that name.
    /// </summary>
    protected void PlayAnimation(string _anim)
    {
        if (playerAnimation != null && playerAnimation[_anim] != null)
        {
            playerAnimation.Play(_anim);
        }
    }

    /// <summary>
    /// Only an exact single touch counts, so multi-finger input is ignored. Taps that begin over a
    /// UI element are dropped; holds and releases are not filtered.
    /// </summary>
    private void CheckInput()
    {
        if (PlayerController.playerState == PlayerState.ALIVE)
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                        OnTap();
                }
                if (Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    OnHold();
                }
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    OnEndTap();
                }
            }
        }
    }
}
