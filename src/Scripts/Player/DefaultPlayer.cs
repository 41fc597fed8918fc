/// <summary>
/// The PlayerType.Default mechanic: a tap on the screen shoots.
/// </summary>
public class DefaultPlayer : BasePlayer
{
    protected override void OnTap()
    {
        ActionsController.Instance.SendOnTap();
    }
}
