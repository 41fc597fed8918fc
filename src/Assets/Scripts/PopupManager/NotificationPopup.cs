/*
 * Asks whether to turn on gift notifications and shows the time left on the gift timer in saved
 * data. Yes records acceptance, registers the notification and closes after timeToWait seconds. No
 * records refusal and closes at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationPopup : MenuPopup
{

    [SerializeField]
    Text uiTimeLeft;
    System.TimeSpan remainingTime;

    [SerializeField]
    GameObject container;

    [SerializeField]
    private Button yesBtn;
    [SerializeField]
    private Button noBtn;

    private float timer;
    private bool clicked;

    public const int ACCEPT = 2;
    public float timeToWait = 2.5f;

    public void Enter()
    {
        Open();
        yesBtn.interactable = true;
        noBtn.interactable = true;
    }

    void Update()
    {
        if (container.activeSelf)
        {
            // The time comes from UnbiasedTime rather than the device clock. A negative span
            // leaves the label at its last value.
            remainingTime = GameManager.Instance.userData.savedData.OpenGiftTimer.Subtract(UnbiasedTime.Instance.Now());
            if (remainingTime.TotalSeconds >= 0)
            {
                uiTimeLeft.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
            }

            // The delayed close only runs while container is active.
            if (clicked && Time.time >= timer)
            {
                clicked = false;
                Close();
            }
        }
    }

    public void OnNoButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        GameManager.Instance.userData.savedData.NotificationPopupStatus = 1;
        Close();
    }

    public void OnYesButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
		clicked = true;
        // Both buttons stay locked until Enter reopens the popup, so the answer cannot be given
        // twice.
        yesBtn.interactable = false;
        noBtn.interactable = false;
        timer = Time.time + timeToWait;

        GameManager.Instance.userData.savedData.NotificationPopupStatus = ACCEPT;

        GameManager.Instance.RegisterGiftNotification();
    }
}
