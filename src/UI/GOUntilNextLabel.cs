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
}
