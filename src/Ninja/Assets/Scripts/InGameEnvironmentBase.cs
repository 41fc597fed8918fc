/*
 * Assigns a sprite, an optional colour and a sorting order to a serialized SpriteRenderer, and
 * does nothing when no renderer is assigned; PercentageMovement overrides the sprite-only
 * overload.
 */
using UnityEngine;

public class InGameEnvironmentBase : MonoBehaviour
{    
    #region Unity Serializable Fields
    [SerializeField] protected SpriteRenderer spriteRenderer;
    #endregion

    #region Public Methods
    public virtual void Init(Sprite _sprite, int _sortId = 2)
    {
        // if there is no spriteRenderer return
        if (spriteRenderer == null)
            return;
        
        spriteRenderer.sprite = _sprite;
        spriteRenderer.sortingOrder = _sortId;
    }

    /// <summary>
    /// Used for background tiles, which take their colour from the active threshold.
    /// </summary>
    public virtual void Init(Sprite _sprite, Color _color, int _sortId = 2)
    {
        // if there is no spriteRenderer return
        if (spriteRenderer == null)
            return;

        spriteRenderer.sprite = _sprite;
        spriteRenderer.color = _color;
        spriteRenderer.sortingOrder = _sortId;
    }
    #endregion
}
