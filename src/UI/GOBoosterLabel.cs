using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A game-over label subtype that adds no members of its own.
/// </summary>
public class GOBoosterLabel : GameOverLabel
{
    public GOBoosterLabel()
    {

    }
}
