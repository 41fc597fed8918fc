/*
 * Rate prompt after losses. It is available when the session's lost-play count is a multiple of
 * NumberOfPlayerToDisplay and Rated is not yet set. A tap opens androidPage and sets clicked. A
 * return from the background after at least secondsToWaitInBackground seconds then marks the game
 * rated and runs the base button action.
 */
using System;
using UnityEngine;

public class GORateUsLabel : GameOverLabel
{
    public int NumberOfPlayerToDisplay = 10;
    private DateTime currentTime;
    public int secondsToWaitInBackground = 4;
    public string iosPage = "itms-apps://itunes.apple.com/app/idYOUR_ID";
    public string androidPage = "market://details?id=com.norsatra.balls";

    private bool clicked;

    public override void Init()
    {
        if(!init)
        {
            clicked = false;
            init = true;
        }
    }

    public override bool IsAvailable()
    {
        // A lost count of 0 also passes, since 0 % 10 is 0.
        return (GameManager.Instance.userData.currentSession.playsLost % NumberOfPlayerToDisplay == 0) && !GameManager.Instance.userData.savedData.Rated;
    }

    public override void OnButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        
        clicked = true;
        Application.OpenURL(androidPage);
    }

    public override void Activate()
    {
        clicked = false;
    }

    private void OnApplicationPause(bool _bg)
    {
        if(_bg)
        {
            currentTime = DateTime.Now;
        }
        else
        {
            if(secondsToWaitInBackground <= (DateTime.Now.Subtract(currentTime)).TotalSeconds && clicked)
            {
                clicked = false;    
                GameManager.Instance.userData.savedData.Rated = true;
                base.OnButton();
            }
        }
    }    
}
