/*
 * Runs one fever mode that keeps the player invincible for a set number of taps. StartInvincible
 * plays the intro animation, vibrates, subscribes to tap and death events, sets invincibility and
 * raises the activation event 0.03 s later. Each tap advances a counter, and when it reaches the
 * number of entries in typeFourFeverPosRot, DeactivateFever unsubscribes, clears invincibility,
 * resets the arrow, plays the outro and turns off the fire vignette. Player death or disabling the
 * component ends the mode early.
 */
using UnityEngine;

public class TypeFourFeverProgress : UIOnFire
{
    [SerializeField]
    private Animation onFireAnim;
    [SerializeField]
    private string[] animationsNames;

    private bool isInvincible = false;
    private int currentIndex = 0;

    public override void Init(FeverTypes ft)
    {
        feverType = ft;
        isInvincible = false;
    }

    public override void StartInvincible()
    {
        // The intro plays only on entry, not on a restart while already active; the tap counter
        // resets either way.
        if (!isInvincible)
        {
            onFireAnim.Play(animationsNames[0]);
        }
        isInvincible = true;

        currentIndex = 0;

        if (DesignData.Instance.Settings.vibrationType != VibrationType.LIGHT)
        {
            GameManager.Instance.VibrateMedium();
        }
        else
        {
            GameManager.Instance.Vibrate();
        }

        // Removing before adding leaves one subscription per handler even if StartInvincible runs
        // again while active.
        ActionsController.Instance.onTap -= OnTap;
        ActionsController.Instance.onPlayerDeath -= OnPlayerDeath;
        ActionsController.Instance.onTap += OnTap;
        ActionsController.Instance.onPlayerDeath += OnPlayerDeath;

        GameManager.Instance.playerManager.isInvincible = true;
        ActionsController.Instance.SendOnChangeInvincibiltiy(true);

        Invoke("ActivateFeverFour", 0.03f);
    }

    private void ActivateFeverFour()
    {
        ActionsController.Instance.SendOnActivateFeverFour();
    }

    private void OnTap()
    {
        currentIndex++;

        // E.g. with 5 entries the fifth tap schedules deactivation; Invoke calls the method by its
        // name string.
        if (currentIndex >= DesignData.Instance.Settings.typeFourFeverPosRot.Count)
        {
            Invoke("DeactivateFever", 0.03f);
        }
    }

    private void DeactivateFever()
    {
        ActionsController.Instance.onTap -= OnTap;
        ActionsController.Instance.onPlayerDeath -= OnPlayerDeath;

        ActionsController.Instance.SendOnChangeInvincibiltiy(false);

        GameManager.Instance.playerManager.isInvincible = false;

        ActionsController.Instance.SendOnResetArrowPosition();

        isInvincible = false;

        onFireAnim.Play(animationsNames[1]);

        UIManager.Instance.ActivateFireVigniete(false);
        if (DesignData.Instance.Settings.useFeverOffFlash)
        {
            UIManager.Instance.Flash(DesignData.Instance.Settings.feverOffFlashDuration, DesignData.Instance.Settings.feverOffFlashColor);
        }
    }

    void OnDisable()
    {
        // Checks the shared player flag rather than this component's own, and cancels pending
        // Invokes first so a scheduled deactivation does not also run.
        if(GameManager.Instance.playerManager.isInvincible)
        {
            CancelInvoke();
            DeactivateFever();
        }
    }

    void OnPlayerDeath(int layer)
    {
        // Death path: like DeactivateFever but without the invincibility event, arrow reset or
        // outro animation.
        if (isInvincible)
        {
            CancelInvoke();
            ActionsController.Instance.onTap -= OnTap;
            ActionsController.Instance.onPlayerDeath -= OnPlayerDeath;

            GameManager.Instance.playerManager.isInvincible = false;
            isInvincible = false;

            UIManager.Instance.ActivateFireVigniete(false);
            if (DesignData.Instance.Settings.useFeverOffFlash)
            {
                UIManager.Instance.Flash(DesignData.Instance.Settings.feverOffFlashDuration, DesignData.Instance.Settings.feverOffFlashColor);
            }
        }
    }
}
