/*
 * Drives a countdown gauge for the invincible state. StartInvincible stamps the start time, marks
 * the player invincible, vibrates and broadcasts the change. Each frame, Update drains the fill
 * from 1 to 0, shows the whole seconds left, and fires the blink event once at a configured
 * fraction. When the time runs out, it clears invincibility, resets the arrow, plays the end
 * animation, turns off the vignette and can flash the screen. Calling StartInvincible again during
 * the state restarts the timer without replaying the start animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnFireManual : UIOnFire
{
    #region INSPECTOR

    [SerializeField] private Image leftImage;
    [SerializeField] private Image backgroundImage;
    [SerializeField] private Color normalColor;
    [SerializeField] private Color invincibleColor;
    [SerializeField] private Text cooldownText;
    [SerializeField] private Animation onFireAnim;
    [SerializeField] private string[] animationsNames;

    #endregion

    #region Private

    /// <summary>
    /// Ensures the blink event fires only once per invincible run; it is reset on each start.
    /// </summary>
    private bool didBlink;
    private bool isInvincible;
    private float invincibleStartTime;
    #endregion

    public override void Init(FeverTypes ft)
    {
        feverType = ft;

        leftImage.fillAmount = 0;

        leftImage.color = DesignData.Instance.Settings.environmentSkin.onFireFillColor;
        backgroundImage.color = DesignData.Instance.Settings.environmentSkin.onFireBackgroundColor;
        
        isInvincible = false;
    }

    public override void StartInvincible()
    {
        cooldownText.gameObject.SetActive(true);
        onFireAnim.gameObject.SetActive(true);

        // The start animation plays only on entry, not on restarts.
        if (!isInvincible)
        {
            onFireAnim.Play(animationsNames[0]);
        }

        isInvincible = true;
        didBlink = false;

        invincibleStartTime = Time.time;

        // Uses the medium vibration when any vibration type is configured, and the basic vibration
        // otherwise.
        if (DesignData.Instance.Settings.vibrationType != VibrationType.NoVibration)
            GameManager.Instance.VibrateMedium();
        else
            GameManager.Instance.Vibrate();

        GameManager.Instance.playerManager.isInvincible = true;

        ActionsController.Instance.SendOnChangeInvincibiltiy(true);
    }

    private void Update()
    {
        if (isInvincible)
        {
            UpdateInvincible();
        }
    }

    private void UpdateInvincible()
    {
        float elapsed = Time.time - invincibleStartTime;
        // Example: with invincibleTime 5 and 2.2 seconds elapsed, val is 0.44, the fill is 0.56,
        // and the text shows the ceiling of 2.8, which is "3".
        float val = elapsed / DesignData.Instance.Settings.invincibleTime;
        float life = DesignData.Instance.Settings.invincibleTime - elapsed;

        cooldownText.text = Mathf.CeilToInt(life).ToString();
        leftImage.fillAmount = Mathf.Lerp(1, 0, val);

        // Fires once when the elapsed fraction reaches blinkBeforeEndPercentage, for example at 4
        // seconds with 0.8 of 5.
        if (!didBlink && val >= DesignData.Instance.Settings.blinkBeforeEndPercentage)
        {
            didBlink = true;
            ActionsController.Instance.SendOnInvincibilityBlink();
        }

        // Clearing isInvincible here stops Update from calling this method again until the next
        // start.
        if (val >= 1) //if invincibility finished
        {
            ActionsController.Instance.SendOnChangeInvincibiltiy(false);

            GameManager.Instance.playerManager.isInvincible = false;
            ActionsController.Instance.SendOnResetArrowPosition();

            isInvincible = false;

            onFireAnim.Play(animationsNames[1]);

            UIManager.Instance.ActivateFireVigniete(false);

            if (DesignData.Instance.Settings.useFeverOffFlash)
                UIManager.Instance.Flash(DesignData.Instance.Settings.feverOffFlashDuration, DesignData.Instance.Settings.feverOffFlashColor);
        }
    }

    private void HideGameObject()
    {
        gameObject.SetActive(false);
    }
}
