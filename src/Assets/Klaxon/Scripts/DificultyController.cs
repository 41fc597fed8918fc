/// <summary>
/// The difficulty of the levels, loaded with the LevelController. Nothing in the game sets or reads a
/// difficulty yet, so there is nothing to restore.
/// </summary>
public class DificultyController
{
    public void Load()
    {
    }
}
