/*
 * A fever UI that makes the player invincible for a set number of taps, with one hit marker per
 * remaining tap. Init builds the markers and refills them. StartInvincible subscribes to taps,
 * refills the markers, plays the start animation and sets the invincibility flag on the player
 * manager. Each tap greys out the highest remaining marker. The tap that clears marker 0 schedules
 * DeactivateFever, which unsubscribes, clears the flag, plays the end animation and may flash the
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class TypeThreeFever : UIOnFire
{
    [SerializeField]
    private Animation onFireAnim;
    [SerializeField]
    private string[] animationsNames;

    [SerializeField]
    private UIFeverHitInfo hitInfoPrefab;
    [SerializeField]
    private GameObject hitInfoContainer;

    private bool isInvincible;
    private int currentIndex;
    private List<UIFeverHitInfo> hitInfoList = new List<UIFeverHitInfo>();

    public override void Init(FeverTypes ft)
    {
        feverType = ft;
        isInvincible = false;
        // Markers are created only on the first Init and reused after that, so the hit count from
        // settings is read once per instance.
        if (hitInfoList.Count == 0)
        {
            for (int i = 0; i < DesignData.Instance.Settings.typeThreeFeverHits; i++)
            {
                UIFeverHitInfo hit = Instantiate(hitInfoPrefab);
                hit.gameObject.transform.SetParent(hitInfoContainer.transform, false);
                hitInfoList.Add(hit);
            }
        }
        UpdateStatus();
    }

    public override void StartInvincible()
    {
        // Removing the handler before adding it means a repeated StartInvincible never subscribes
        // OnTap twice.
        ActionsController.Instance.onTap -= OnTap;
        ActionsController.Instance.onTap += OnTap;
        hitInfoContainer.SetActive(true);
        onFireAnim.gameObject.SetActive(true);
        UpdateStatus();
        // Taps use up markers from the last index downward. Example: with 3 hits, the taps clear
        // indices 2, 1 and 0, and the third tap ends the fever.
        currentIndex = hitInfoList.Count - 1;

        // The start animation plays only when the fever is not already running, so a restart
        // during a fever just refills the markers.
        if (!isInvincible)
        {
            onFireAnim.Play(animationsNames[0]);
        }

        isInvincible = true;
        if (DesignData.Instance.Settings.vibrationType != VibrationType.None)
        {
            GameManager.Instance.VibrateMedium();
        }
        else
        {
            GameManager.Instance.Vibrate();
        }

        GameManager.Instance.playerManager.isInvincible = true;
        ActionsController.Instance.SendOnChangeInvincibiltiy(true);
    }

    private void UpdateInvincible()
    {
        hitInfoList[currentIndex].SetStatus(false);

        if (currentIndex == 0)
        {
            Invoke("DeactivateFever", 0.1f);
        }
    }

    /// <summary>
    /// If the object is disabled while the player is invincible, any pending Invoke is cancelled
    /// and the fever ends at once.
    /// </summary>
    void OnDisable()
    {
        if (GameManager.Instance.playerManager.isInvincible)
        {
            CancelInvoke();
            DeactivateFever();
        }
    }

    void DeactivateFever()
    {
        hitInfoContainer.SetActive(false);
        ActionsController.Instance.onTap -= OnTap;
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

    void OnTap()
    {
        // Once index 0 has been used, currentIndex is -1, so any further taps before deactivation
        // are ignored.
        if (currentIndex < 0)
            return;
        UpdateInvincible();
        currentIndex--;
    }

    void UpdateStatus()
    {
        for (int i = 0; i < hitInfoList.Count; i++)
        {
            hitInfoList[i].SetStatus(true);
        }
    }

}
