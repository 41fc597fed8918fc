/*
 * Game-over label offering double coins for watching a rewarded video. OnButton requests the video
 * and disables the button for four seconds. A successful video closes the label, adds and animates
 * the coin reward, shows how many coins remain until the skin price, and fills the earned label.
 * Init picks which of the two reward amounts applies. A failed or cancelled video leaves
 * everything unchanged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GODoubleGiftLabel : GameOverLabel
{
    [SerializeField]
    private GiftPage giftPage;

    [SerializeField]
    private GOUntilNextLabel untilNext;
    [SerializeField]
    private GOEarnedLabel earnedLabel;

    [SerializeField]
    private Button btnRef;

    /// <summary>
    /// Defaults to true, which selects freeGiftCurrency; false selects
    /// freeGiftCurrencyFirstGiftOpened.
    /// </summary>
    private bool firstGiftOpened = true;


    public override void OnButton()
    {
        TryNetwork(); 

        // The coroutine is started by name, and it keeps the button from being pressed again while
        // the video request is pending.
        StartCoroutine("DisableButton");
    }

    private void TryNetwork()
    {
        GameManager.Instance.adsController.DisplayRewarded(OnVideoEnd);
    }


    public override void Activate()
    {
        base.Activate();
        // Deactivating the object in base.OnButton stops its coroutines, so interactable could
        // otherwise stay false from DisableButton.
        btnRef.interactable = true;
    }

    public void CheckInternetAndShowAd()
    {
    }


    #region Init & Use Cases

    public void Init(bool _firstGiftOpened)
    {
        firstGiftOpened = _firstGiftOpened;
    }

    private void OnVideoEnd(bool _success)
    {
        if (_success)
        {
            //close the label, this word as a listener to update the GameOverLabels, 
            base.OnButton();

            //add currency
            int newCurrency = GameManager.Instance.userData.savedData.SoftCurrency + DesignData.Instance.Settings.freeGiftCurrency;
            if (!firstGiftOpened)
            {
                newCurrency = GameManager.Instance.userData.savedData.SoftCurrency + DesignData.Instance.Settings.freeGiftCurrencyFirstGiftOpened;
            }

            //animate the currency
            if (!firstGiftOpened)
            {
                giftPage.scoreAnim.IncreaseScore(GameManager.Instance.userData.savedData.SoftCurrency, newCurrency);
                GameManager.Instance.AddFreeCoins(DesignData.Instance.Settings.freeGiftCurrencyFirstGiftOpened);
            }
            else
            {
                //animate the currency
                giftPage.scoreAnim.IncreaseScore(GameManager.Instance.userData.savedData.SoftCurrency, newCurrency);

                //add currency
                GameManager.Instance.AddFreeCoins(DesignData.Instance.Settings.freeGiftCurrency);
            }

            //set the info that is going to display the GUntil next 

            int coinsUntilNextPrize = DesignData.Instance.Settings.currencyToBuyPlayerSkin - GameManager.Instance.userData.savedData.SoftCurrency;
            if (coinsUntilNextPrize > 0)
            {
                untilNext.Activate();
                untilNext.Init(coinsUntilNextPrize);
                untilNext.Animate(true);
            }

            //display the earned label
            earnedLabel.Init("2x" + (firstGiftOpened ? DesignData.Instance.Settings.freeGiftCurrency : DesignData.Instance.Settings.freeGiftCurrencyFirstGiftOpened));

            // Notifies the gift page's listener, if one is set, that the doubled gift was granted.
            if(giftPage.onDoubleGift != null)
            {
                giftPage.onDoubleGift();
            }
          
        }
    }


    #endregion


    /// <summary>
    /// Blocks repeat presses for four seconds, then restores the button.
    /// </summary>
    private IEnumerator DisableButton()
    {
        btnRef.interactable = false;
        yield return new WaitForSeconds(4f);
        btnRef.interactable = true;
    }
}
