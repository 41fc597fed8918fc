/// <summary>
/// The direction a level's tower is built in (LevelLoader.SetDirection); None when a mode has no world.
/// </summary>
public enum World
{
    None,
    GoingDown,
    GoingUp,
    GoingLeft,
    GoingRight,
    GoingForward,
    GoingBackward,
    World1
}
