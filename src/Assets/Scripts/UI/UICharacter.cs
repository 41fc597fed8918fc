/*
 * A character tile that holds a skin id and its sprite. A tap starts a cooldown during which
 * availableToBuy is false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UICharacter : MonoBehaviour
{
    public int skinId;

    public bool availableToBuy
    {
        get
        {
            // Example: Taped at time 10 sets timer to 14, so this stays false until Time.time
            // reaches 14. Init resets timer to 0, which makes it true at once.
            return Time.time >= timer;
        }
    }

    private float timer;
    private int timeToHide = 4;

    [SerializeField]
    private Image img;
    [SerializeField]
    private Image bgImg;

    public void Init(int _skinId, Sprite _charSprite, Sprite _bgSprite = null)
    {
        timer = 0;
        skinId = _skinId;
        img.sprite = _charSprite;

        if (_bgSprite != null)
        {
            bgImg.sprite = _bgSprite;
        }
        else
        {
            // With no background sprite, the background image is made fully transparent instead.
            bgImg.color = new Color(1, 1, 1, 0);
        }
    }

    public void ActivateSkin()
    {
        img.gameObject.SetActive(false);
    }

    public void DeactivateSkin()
    {
        img.gameObject.SetActive(true);
    }

    public void Taped()
    {
        timer = Time.time + timeToHide;
    }
}
