using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The label telling how many coins are left until the next prize.
/// </summary>
public class GOUntilNextLabel : GameOverLabel
{
    [SerializeField]
    private Text uiCoins;

    public void Init(int _coinsUntilNextPrize)
    {
        gameObject.SetActive(true);
        uiCoins.text = _coinsUntilNextPrize.ToString();
    }

    public override bool IsAvailable()
    {
        return GameManager.Instance.userData.savedData.SoftCurrency < DesignData.Instance.Settings.currencyToBuyPlayerSkin;
    }

    public override void Activate()
    {
        Init(DesignData.Instance.Settings.currencyToBuyPlayerSkin - GameManager.Instance.userData.savedData.SoftCurrency);
    }
}
