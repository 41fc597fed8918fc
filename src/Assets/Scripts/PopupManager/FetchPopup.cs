/*
 * Waits for a rewarded ad to become available and then proceeds on its own. OpenPopup stores the
 * callbacks and schedules a check. Update polls the SDK every half second, and as soon as an ad is
 * available it runs the OK path, which closes the popup and invokes the OK callback. ClosePopup
 * runs the cancel callback and stops polling.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class FetchPopup : MenuPopup
{

    [SerializeField]
    private Text title;
    [SerializeField]
    private Text info;
    [SerializeField]
    private Button okButton;

    private Action onRewardReady;
    private const float TIME_TO_CHECK_ADS = 0.5f;
    private float timer;
    private bool rewardReady;
    private Action onCancel;

    /// <summary>
    /// Keeps the OK button's interactable state in step with the flag. Setting it to true also
    /// stops Update's polling.
    /// </summary>
    private bool RewardReady
    {
        get { return rewardReady; }
        set
        {
            if (okButton != null) okButton.interactable = value;
            rewardReady = value;
        }
    }

    public void OpenPopup(string _title, string _info, string _okText, string _cancelText, Action _onOk, Action _onCancel)
    {
        ClearDelegates();
        title.text = _title;
        info.text = _info;

        onCancel = _onCancel;
        onRewardReady = _onOk;
        timer = Time.time + TIME_TO_CHECK_ADS;
        RewardReady = false;

        Open();
    }

    public void ClosePopup()
    {
        ActionsController.Instance.SendPlayButtonSound();
        if (onCancel != null) onCancel();
        // float.MaxValue pushes the next check out of reach, so Update stops polling.
        timer = float.MaxValue;
        Close();
    }

    public void PlaySound()
    {
        ActionsController.Instance.SendPlayButtonSound();
    }

    public void StartIdleAnim()
    {
        if (anim != null) anim.Play("IdlePopup");
    }

    void Update()
    {
        if (!RewardReady && timer <= Time.time)
        {
            if (GameManager.Instance.projectSDK.IsRewardedAvailable())
            {
                OnOkButton();
                RewardReady = true;
            }
            else
            {
                timer = Time.time + TIME_TO_CHECK_ADS;
            }
        }
    }

    public void OnOkButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        if (onRewardReady != null)
        {
            // Close runs before the callback, so any popup the callback opens stays as UIManager's
            // current popup instead of being cleared by Close.
            Close();
            onRewardReady();
        }

        else
        {
            Debug.LogError("[FetchPopup] The ok button was pressed but there is no delegate attached to it");
            Close();
        }
    }

    IEnumerator OnIdleAnimation()
    {
        while (anim.isPlaying)
            yield return new WaitForEndOfFrame();
    }

}
