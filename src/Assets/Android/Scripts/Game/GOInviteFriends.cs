/*
 * Game-over label whose button plays the button sound and opens the invite popup; its availability
 * check always reports false.
 */
using UnityEngine;

public class GOInviteFrindsLabel : GameOverLabel
{
    public int NumberOfPlayerToDisplay = 6;
    public int DontShowAfterBestScoreOver = 10;
    public int DontShowAfterTotalSessionsOver = 15;

    public override bool IsAvailable()
    {
        return false;        
    }

    public override void OnButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        UIManager.Instance.OpenInvitePopup();
    }

}
