/// <summary>
/// One angle of a ring's composition in the LevelLoader's ring generator (editor data, nothing reads its members).
/// </summary>
[System.Serializable]
public class RingAngle
{
}

/// <summary>
/// One ring of a layer in the LevelLoader's layer generator (editor data, nothing reads its members).
/// </summary>
[System.Serializable]
public class RingElement
{
}
