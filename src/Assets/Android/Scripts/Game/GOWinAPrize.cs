/*
 * Game-over label shown when the player has enough soft currency to buy a skin and at least one
 * character is still locked. Its button opens the win-a-prize page.
 */
using UnityEngine;

public class GOWinAPrizeLabel : GameOverLabel
{
    public WinAPrizePage winAPrizePage;
    public override void Init()
    {
        if(!init)
        {                    
            winAPrizePage.onWinAPrize += OnwinAPrize;
            init = true;
        }
    }

    public override bool IsAvailable()
    {
        return GameManager.Instance.userData.savedData.SoftCurrency >= DesignData.Instance.Settings.currencyToBuyPlayerSkin && GameManager.Instance.skinManager.GetLockedCharacters().Count > 0;
    }

    public override void OnButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        base.OnButton();
        UIManager.Instance.ChangePage((int)PageId.WIN_A_PRIZE);
    }

    private void OnwinAPrize()
    {
        // After a prize, the label hides only if the remaining currency no longer covers another
        // skin; the locked-character count is not checked again.
        if(GameManager.Instance.userData.savedData.SoftCurrency < DesignData.Instance.Settings.currencyToBuyPlayerSkin)
        {
            gameObject.SetActive(false);
        }
    }

}
