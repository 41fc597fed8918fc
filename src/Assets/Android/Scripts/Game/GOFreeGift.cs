/*
 * Game-over label offering the free gift once the saved gift timer has passed. Its button opens
 * the gift page, and when that page reports an opened gift the label hides itself.
 */
using UnityEngine;

public class GOFreeGiftLabel : GameOverLabel
{
    public GameOverPage gameOverPage;
    public GiftPage giftPage;
    public override void Init()
    {
        if(!init)
        {          
            // The init guard keeps these handlers from being added twice, and a null giftPage just
            // skips the subscription.
            if(giftPage != null)
            {                
                giftPage.onOpenGift += OnOpenGift;
                giftPage.onDoubleGift += OnDoubleGift;
            }

            init = true;
        }
    }

    public override bool IsAvailable()
    {
        return GameManager.Instance.userData.savedData.OpenGiftTimer <= UnbiasedTime.Instance.Now();
    }

    public override void OnButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        
        base.OnButton();
        UIManager.Instance.ChangePage((int)PageId.GIFT);
    }

    private void OnOpenGift()
    {
        gameObject.SetActive(false);
        gameOverPage.currentLabelNumber--;
    }

    private void OnDoubleGift()
    {

    }

}
