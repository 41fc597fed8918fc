using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game-over label showing an earned-coins text, such as 2x25, passed to Init.
/// </summary>
public class GOEarnedLabel : GameOverLabel
{
    
    [SerializeField]
    private Text uiScore;

    public GOEarnedLabel()
    {

    }

    public void Init(string _coinsEarned)
    {
        uiScore.text = _coinsEarned;
    }

}
