using UnityEngine;

/// <summary>
/// The game camera's effects the pages ask for: the blur behind the game over and win pages.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public bool isBlurred { get; private set; }

    public void StartBlur()
    {
        isBlurred = true;
    }

    public void StopBlur()
    {
        isBlurred = false;
    }
}
