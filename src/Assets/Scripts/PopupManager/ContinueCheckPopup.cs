/*
 * Offers a continue in exchange for a rewarded ad, under a countdown. Init stores the callbacks
 * and starts the timer. Update drains the progress bar and takes the cancel path when time runs
 * out. Pressing OK pauses the timer and shows the ad: a completed ad fires the continue callback,
 * while a failed one resumes the countdown from where it stopped.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueCheckPopup : MonoBehaviour
{
    [SerializeField]
    private Image progressBar;

    [SerializeField]
    private GameObject popupContainer;
    [SerializeField]
    private GameObject backgroundContainer;
    [SerializeField]
    private GameObject uiTapText;
    [SerializeField]
    private Button okButton;
    [SerializeField]
    private GameObject inputRayCast;

    /// <summary>
    /// The number of seconds for the bar to empty; Update divides each frame's delta time by it.
    /// </summary>
    [SerializeField]
    private float timerSeconds = 4f;

    private System.Action onOkContinue;
    private System.Action onChanceContinue;
    private System.Action onTap;

    private float timer;
    private bool timerStarted;

    public bool isInContinue
    {
        get { return backgroundContainer.activeInHierarchy;  }
    }

    private bool IsActive
    {
        get { return popupContainer.activeInHierarchy; }
    }

    public void Init(System.Action _onOk, System.Action _onCancel, System.Action _onTap = null)
    {
        inputRayCast.SetActive(false);

        onOkContinue = _onOk;
        onChanceContinue = _onCancel;
        onTap = _onTap;

        timer = 0;
        timerStarted = true;
        progressBar.fillAmount = 1;

        SwitchContent(false);
        okButton.interactable = true;
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (!timerStarted) return;

        // timer runs from 0 to 1. With timerSeconds at 4, after 2 seconds timer is 0.5 and the bar
        // is half full.
        if (timer < 1)
        {
            timer += Time.deltaTime / timerSeconds;
            progressBar.fillAmount = 1 - timer;
        }
        else
        {
            CancelPopup();
            Debug.Log("Close din update");
        }
    }

    public void CancelPopup()
    {
        if (onChanceContinue != null) onChanceContinue();
        ClosePopup();
    }

    public void OnTap()
    {
        ActionsController.Instance.SendPlayButtonSound();
        if (onTap != null) onTap();
        ClosePopup();
    }

    public void OnOkButton()
    {
        timerStarted = false;
        okButton.interactable = false;
        // inputRayCast stays active only while the ad is pending; both outcomes in OnVideoClosed
        // turn it off again.
        inputRayCast.SetActive(true);
        GameManager.Instance.adsController.DisplayRewarded(OnVideoClosed);
    }

    private void OnVideoClosed(bool _success)
    {
        if (_success)
        {
            ActionsController.Instance.SendOnUseContinue();
            // This hides only popupContainer. The object itself stays active unless OnYes finds no
            // continue callback.
            SwitchContent(true);
            inputRayCast.SetActive(false);
            OnYes();
        }
        else
        {
            okButton.interactable = true;
            // timer is not reset, so the countdown resumes with whatever time it had left.
            timerStarted = true;
            inputRayCast.SetActive(false);
        }
    }

    private void OnYes()
    {
        if (onOkContinue != null) onOkContinue();
        else gameObject.SetActive(false);
    }

    public void ClosePopup()
    {
        timerStarted = false;
        gameObject.SetActive(false);
    }

    private void SwitchContent(bool _showText)
    {
        popupContainer.SetActive(!_showText);
    }
}
