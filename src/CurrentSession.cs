/// <summary>
/// Holds mutable per-session counters and flags for the current run. ResetScores clears only the
/// score that matches the current level's kind: the endless score for endless levels, the regular
/// score for non-mode levels, and neither for mode levels.
/// </summary>
public class CurrentSession
{
    public int currentScore;
    public int currentEndlessScore;
    public int currentProgression;
    public int currentFeverShots;
    public int playsLost;
    public int playsWon;
    public int nrOfhitsThisGame;
    public int numberOfDeathEP;
    public int numberOfDeathER;
    public bool inStreak;
    public bool fromCheckpoint;
    public bool playedEasyPickup;
    public bool playEasyPickup;
    public LevelParameters currentPageLevel;
    public FeverInfo currentFever;

    public void ResetScores()
    {
        if (GameManager.Instance.levelController.currentLevel.isendless)
        {
            currentEndlessScore = 0;
        }
        else if (!GameManager.Instance.levelController.currentLevel.isMode)
        {
            currentScore = 0;
        }
    }
}
