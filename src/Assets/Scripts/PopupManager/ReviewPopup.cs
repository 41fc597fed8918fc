/*
 * Invites a store review. GoToReview opens the store page and records the click. When the app
 * returns from the background after at least secondsToWait seconds, the popup closes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviewPopup : MenuPopup
{
    [SerializeField]
    private WinPage winPage;

    [SerializeField]
    private Text uiAmount;

    private bool clicked;
    private System.DateTime currentTime;
    private bool enterPopup;

    public int secondsToWait = 4;

    public int freeStars = 200;

    void Start()
    {
        // This is set once in Start, so later changes to freeStars are not shown.
        uiAmount.text = freeStars.ToString();
    }

    public void OpenPopup()
    {
        clicked = false;
        enterPopup = true;

        Open();
    }

    public void GoToReview()
    {
        ActionsController.Instance.SendPlayButtonSound();
        clicked = true;
        Application.OpenURL(DesignData.Instance.Settings.androidGameStorePage);
    }

    public void ClosePopup()
    {
        ActionsController.Instance.SendPlayButtonSound();
        Close();
    }

    private void OnApplicationPause(bool _bg)
    {

        if (_bg)
        {
            // Records when the app went to the background.
            currentTime = System.DateTime.Now;
        }
        else
        {

            if (System.DateTime.Now.Subtract(currentTime).TotalSeconds >= secondsToWait)
            {

                // enterPopup makes this auto-close happen only once per OpenPopup.
                if (enterPopup && clicked)
                {
                    enterPopup = false;
                    ClosePopup();
                    clicked = false;
                }
            }
        }
    }
}
