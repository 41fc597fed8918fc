/*
 * Stores, at Start, the colour of its first found SpriteRenderer.
 */
using UnityEngine;

public class MovingBg : MonoBehaviour
{
    public Color currentColor;

    private void Start()
    {
        currentColor = GetComponentInChildren<SpriteRenderer>().color;
    }
}
