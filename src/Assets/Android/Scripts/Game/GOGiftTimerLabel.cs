/*
 * Game-over label with serialized references to a countdown text, the free-gift label and the
 * game-over page; its availability check always reports false.
 */
using UnityEngine;
using UnityEngine.UI;

public class GOGiftTimerLabel : GameOverLabel
{
    [SerializeField]
    private Text counterText;
    [SerializeField]
    private GOFreeGiftLabel freeGift;
    [SerializeField]
    private GameOverPage GameOverPage;
    public int deathsToDisplay = 3;
    private System.TimeSpan remainingTime;
    
    public override bool IsAvailable()
    {
        return false;
    }

    private void Update()
    {
    }

    private void ActivateFreeGift()
    {
    }
}
