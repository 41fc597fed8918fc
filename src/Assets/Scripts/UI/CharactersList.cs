using System.Collections.Generic;

/// <summary>
/// A batch of skin ids WinAPrizePage draws its prize from.
/// </summary>
[System.Serializable]
public class CharactersList
{
    public List<int> characters;
}
