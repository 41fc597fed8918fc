/*
 * Popup whose confirm delegate also closes it. OnAdsOkBtn plays a sound, disables okButton for 4
 * seconds and requests a rewarded ad, calling OnOkBtn only when the ad reports success.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UnlockLevelPopup : MenuPopup
{
    [SerializeField]
    private Button okButton;

    public void OpenPopup(OnOk _onOk)
    {
        ClearDelegates();

        // ClosePopup is appended to the caller's delegate, so the delegate passed to SetButtons
        // runs the caller's action and then ClosePopup.
        _onOk += ClosePopup;
        SetButtons(_onOk);
        Open();
    }

    public void ClosePopup()
    {
        ActionsController.Instance.SendPlayButtonSound();
        Close();
    }

    public void OnAdsOkBtn()
    {
        ActionsController.Instance.SendPlayButtonSound();
        StartCoroutine("DisableButton");
        GameManager.Instance.adsController.DisplayRewarded(OnAdsTest);
        TryNetwork();
    }

    private void TryNetwork()
    {
    }

    private void OnAdsTest(bool _success)
    {
        if (_success)
        {
            OnOkBtn();
        }
    }

    public void CheckInternetAndShowAd()
    {
    }

    IEnumerator DisableButton()
    {
        okButton.interactable = false;
        yield return new WaitForSeconds(4);
        okButton.interactable = true;
    }
}
