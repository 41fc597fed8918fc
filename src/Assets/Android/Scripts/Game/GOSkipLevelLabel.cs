/*
 * Game-over label offering a rewarded video that unlocks the current non-endless level once the
 * player has died on it gamesToDisplay times in a row. Deaths are counted per level name. A tap
 * starts the video and resets the count, and the base button action runs whether or not the video
 * succeeded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GOSkipLevelLabel : GameOverLabel
{
    private int numberOfPlays;
    private string currentLevel = string.Empty;
    public int gamesToDisplay = 3;
    [SerializeField]
    private Button btnRef;

    public override void Init()
    {
        if(!init)
        {
            numberOfPlays = 0;
            ActionsController.Instance.onPlayerDeath += OnPlayerAction;      
            init = true;
        }
    }

    public override void Activate()
    {
        base.Activate();
        btnRef.interactable = true;
    }

    private void OnPlayerAction(int _layerIndex)
    {
        LevelInfo info = GameManager.Instance.levelController.currentLevel;
        
        // Endless runs are ignored entirely, so they neither add to the count nor reset it.
        if(!info.isendless)
        {
            if(info.level == currentLevel)
            {
                numberOfPlays++;
            }
            else
            {
                // Switching to another level restarts the streak at 1, which counts the death that
                // just happened.
                numberOfPlays = 1;
                currentLevel = info.level;
            }
        }
        
    }

    public override bool IsAvailable()
    {
        return numberOfPlays >= gamesToDisplay;
    }

    public override void OnButton()
    {
        ActionsController.Instance.SendPlayButtonSound();

        TryNetwork();

        numberOfPlays = 0;    
        // The button is locked for four seconds after a tap, and Activate re-enables it when the
        // label is shown again.
        StartCoroutine("DisableButton");    
    }

    private void TryNetwork()
    {
        GameManager.Instance.adsController.DisplayRewarded(OnVideoCompleted);
    }

    private void OnVideoCompleted(bool _success)
    {
        if(_success)
        {
            GameManager.Instance.levelController.currentLevel.OnUnlock();
        }
        base.OnButton();
    }

    private IEnumerator DisableButton()
    {
        btnRef.interactable = false;
        yield return new WaitForSeconds(4f);
        btnRef.interactable = true;
    }

    public override void Reset()
    {
        numberOfPlays = 0;   
    }
}
