using UnityEngine;

/// <summary>
/// How an environment draws its background (EnvironmentManager).
/// </summary>
public enum BackgroundType
{
    Static,
    Gradient,
    Tile
}

/// <summary>
/// The background color (and tile sprite) from a number of points on.
/// </summary>
[System.Serializable]
public class BackgroundColorThreshold
{
    public Color color;
    public int pointsToChange;
    public Sprite spriteIfTile;
}

/// <summary>
/// The tint of the layer items carrying a tag.
/// </summary>
[System.Serializable]
public class LayerScoreTint
{
    public string itemTag;
    public Color color;
}
