/// <summary>
/// An object of a layer that reacts when the arrow or the player touches it.
/// </summary>
public interface IInteractableObject
{
    void OnInteract();
}
