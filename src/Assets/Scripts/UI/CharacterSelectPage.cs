/*
 * Keeps a horizontally laid-out row of character cards inside a ScrollRect from scrolling past the
 * first or last card, and tracks the index of the card reached. Start caches components and calls
 * PositionContent after a short delay. PositionContent works out the card pitch and both clamp
 * positions, then parks the content at the right clamp. OnScrollValueChanged turns the distance
 * from that clamp into a card index and stops the scroll once it passes either clamp.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpinContent : MonoBehaviour
{
    // Serialize data
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private List<RectTransform> characters;

    // Dev data

    private RectTransform rectTr;
    private RectTransform firstChildTr;
    private HorizontalLayoutGroup hGroup;
    private float elementSpace;
    private float spaceBetweenChars;
    private Vector3 leftClampPos;
    private Vector3 rightClampPos;
    private int currentCharIndex;

    private void Start()
    {
        rectTr = GetComponent<RectTransform>();
        hGroup = GetComponent<HorizontalLayoutGroup>();
        elementSpace = hGroup.spacing;
        firstChildTr = characters[0];

        Invoke("PositionContent", 0.01f);
    }

    void PositionContent()
    {
        float width = rectTr.rect.width;
        spaceBetweenChars = elementSpace + firstChildTr.rect.width;
        // Example: with a content width of 1000, spacing 20 and card width 200, the right clamp x
        // is 500 - 20 + 100 = 580 and the left clamp x is -580.
        rightClampPos = new Vector3((width / 2) - elementSpace + (firstChildTr.rect.width / 2), rectTr.localPosition.y);
        leftClampPos = new Vector3(-rightClampPos.x, rightClampPos.y);
        rectTr.localPosition = rightClampPos;
        currentCharIndex = 0;
    }

    public void OnScrollValueChanged()
    {
        var offsetX = (int)(rightClampPos.x - rectTr.localPosition.x);
        // The offset is truncated to int before dividing. With a pitch of 220, an offset of 450
        // gives index 2.
        var index = (int)(offsetX / spaceBetweenChars);
        // An index outside 0..childCount-1 is ignored, so the previous index is kept.
        if (index != currentCharIndex && index >= 0 && index <= rectTr.childCount - 1)
        {
            currentCharIndex = index;
        }

        // Only the clamp on the side the content is moving toward is checked, and a velocity of
        // zero skips both.
        if (scrollRect.velocity.x > 0)
        {
            if (rectTr.localPosition.x > rightClampPos.x)
            {
                rectTr.localPosition = rightClampPos;
                scrollRect.velocity = Vector2.zero;
            }
        }
        else if (scrollRect.velocity.x < 0)
        {
            if (rectTr.localPosition.x < leftClampPos.x)
            {
                rectTr.localPosition = leftClampPos;
                scrollRect.velocity = Vector2.zero;
            }
        }
    }
}
