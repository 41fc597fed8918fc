/*
 * Abstract contract for a player's visuals: show or hide them, play death and respawn animations,
 * and change the skin from a sprite, texture and color.
 */
using UnityEngine;

public abstract class BaseVisualPlayer : MonoBehaviour
{
    public abstract void ActivateVisualPlayer();
    public abstract void DeactivateVisualPlayer();
    public abstract void PlayDeathAnimation();
    public abstract void ChangeSkin(Sprite _newSkin, Texture _newTexture, Color _newColor);
    public abstract void PlayRespawnAnimation();
}
