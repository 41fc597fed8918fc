/// <summary>
/// Page indexes of UIManager.menuPages, in the order the scene lists them.
/// </summary>
public enum MenuPages
{
    MainPage = 0,
    InGamePage = 1,
    LevelSelectorPage = 2,
    GamemodsPage = 3,
    ModLevelSelectorPage = 4,
    CharacterSelectPage = 5,
    GameOverPage = 6,
    WinPage = 7,
    AboutUsPage = 8,
    GiftPage = 9,
    WinAPrizePage = 10,
    CreditPage = 11,
    CreditModePage = 12,
    GameLostPage = 13,
    WinEndlessPage = 15
}

/// <summary>
/// Pages the game over and gift pages go to.
/// </summary>
public enum Pages
{
    TITLE = 0,
    GAME = 1,
    WORLD = 3,
    STORE = 5,
    SETTINGS = 6,   // back from the gift page: the game over page that opened it
    WINAPRIZE = 10
}

/// <summary>
/// Pages the level selectors and the game over labels go to.
/// </summary>
public enum PageId
{
    GAME = 1,
    LEVELS = 2,
    WORLDS = 3,
    GAME_OVER = 6,
    GIFT = 9,
    WIN_A_PRIZE = 10
}

/// <summary>
/// Pages the LevelController goes to.
/// </summary>
public enum UIPage
{
    MainMenu = 1,   // the in-game page: LoadPureEndless has just started the run
    GameLose = 6,
    StageFinish = 15   // the main mode's level complete page (LEVEL N COMPLETE, the next level saved)
}
