/// <summary>
/// The player mechanics (GamePlayerSettings.playerMechanics holds the BasePlayer of each).
/// </summary>
public enum PlayerType
{
    Default
}

/// <summary>
/// State of the player (PlayerController.playerState). ALIVE, Playing and INGAME all mean "in play".
/// </summary>
public enum PlayerState
{
    IDLE,
    ALIVE,
    DEAD,
    Playing = ALIVE,
    INGAME = ALIVE
}
