global using VibrationType = VirbrationTypes;

/// <summary>
/// The stage of the build (GameSettings.gameState): no ads nor continue while prototyping, no tracking in alpha.
/// </summary>
public enum GameState
{
    Prototyping,
    KeyIterative,
    Alpha
}

/// <summary>
/// How the next endless level is chosen after a restart.
/// </summary>
public enum GameLevelRestart
{
    Random,
    NonRandom
}

/// <summary>
/// The vibrations the game plays. None, NoVibration and LIGHT are one value: only the light vibration.
/// </summary>
public enum VirbrationTypes
{
    None,
    Type2,
    Type3,
    NoVibration = None,
    LIGHT = None
}

[System.Serializable]
public class BallFillSetting
{
    public float radius;
    public float heightOffset;
}

[System.Serializable]
public class TypeFourPosAndRot
{
    public float positionOffset;
    public float rotation;
}

[System.Serializable]
public class ShapeLayerDefine
{
    public int baseLayer;
    public int shapeLayer;
}
