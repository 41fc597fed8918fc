/*
 * Game-over label offering a rewarded video for WinStars free coins. Before the first reset it
 * appears after a random 3 or 4 games. After that it appears once enough deaths with a score of at
 * least MinScore1 or MinScore2 have piled up. Each activation counts as a view, and
 * ViewTimesToReset views or a successful video clear the counters and end first-session mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GOFreeStarsLabel : GameOverLabel
{
    [SerializeField]
    private Button btnRef;
    public GameOverPage gameOverPage;
    private int viewTimesCounter;
    private int gamesCounter1;
    private int gamesCounter2;
    private bool firstSession = true;
    private int currentSessionCount = 0;
    public int GamesFromFirstSessionMin = 3;
    public int GamesFromFirstSessionMax = 4;
    public int ViewTimesToReset = 3;
    public int GamesToDisplay1 = 9;
    public int MinScore1 = 3;
    public int GamesToDisplay2 = 5;
    public int MinScore2 = 10;

    private int gamesToPassFirstSession = 4;

    public int WinStars = 25;

    public override void Init()
    {
        if(!init)
        {
            viewTimesCounter = 0;
            gamesCounter1 = 0;
            gamesCounter2 = 0;
            firstSession = true;
            // Random.Range with ints excludes its upper bound, hence the +1: with defaults 3 and 4
            // the result is 3 or 4.
            gamesToPassFirstSession = UnityEngine.Random.Range(GamesFromFirstSessionMin, GamesFromFirstSessionMax+1);
            ActionsController.Instance.onPlayerDeath += OnGameEnd;
            init = true;
        }
    }

    /// <summary>
    /// A score of at least MinScore2 counts only toward gamesCounter2; otherwise a score of at
    /// least MinScore1 counts toward gamesCounter1. With defaults, 12 adds to counter 2, 5 adds to
    /// counter 1, and 2 adds nothing.
    /// </summary>
    public void OnGameEnd(int _layerIndex)
    {
        if(firstSession)
        {
            currentSessionCount ++;
        }
        else
        {
            if(GameManager.Instance.userData.currentSession.currentScore >= MinScore2)
            {
                gamesCounter2 ++;
            }
            else if(GameManager.Instance.userData.currentSession.currentScore >= MinScore1)
            {
                gamesCounter1 ++;
            }
        }
    }

    public override bool IsAvailable()
    {
        if(firstSession && currentSessionCount >= gamesToPassFirstSession)
        {
            return true;
        }
        else if(gamesCounter1 >= GamesToDisplay1 || gamesCounter2 >= GamesToDisplay2)
        {
            return true;
        }
        return false;
    }

    public override void OnButton()
    {
        ActionsController.Instance.SendPlayButtonSound();

        TryNetwork();

        // The button stays non-interactable for four seconds after each tap, which blocks repeated
        // video requests in that window.
        StartCoroutine("DisableButton");
    }
    private void TryNetwork()
    {
        GameManager.Instance.adsController.DisplayRewarded(OnVideoEnd);
    }

    public override void Activate()
    {
        viewTimesCounter ++;

        btnRef.interactable = true;

        // With the default of 3, the third showing without a reward resets all counts and ends
        // first-session mode.
        if(viewTimesCounter >= ViewTimesToReset)
        {
            viewTimesCounter = 0;
            gamesCounter1 = 0;
            gamesCounter2 = 0;
            currentSessionCount = 0;
            firstSession = false;
        }
    }

    private void OnVideoEnd(bool _success)
    {
        if(_success)
        {
            viewTimesCounter = 0;
            gamesCounter1 = 0;
            gamesCounter2 = 0;
            currentSessionCount = 0;
            firstSession = false;
            gameOverPage.DisplayEarned(WinStars);
            GameManager.Instance.AddFreeCoins(WinStars);
            gameOverPage.currentLabelNumber --;
            base.OnButton();
        }
    }

    public override void Reset()
    {
        viewTimesCounter = 0;
        gamesCounter1 = 0;
        gamesCounter2 = 0;
        currentSessionCount = 0;
        firstSession = true;
        gamesToPassFirstSession = UnityEngine.Random.Range(GamesFromFirstSessionMin, GamesFromFirstSessionMax+1);
    }

    private IEnumerator DisableButton()
    {
        btnRef.interactable = false;
        yield return new WaitForSeconds(4f);
        btnRef.interactable = true;
    }
}
