using System.Collections.Generic;

/// <summary>
/// A named pool of environments a level may pick from at random (CohortSettings.GetRandomEnvironemnt).
/// </summary>
[System.Serializable]
public class RandomEnvironmentChunks
{
    public string ranomName;
    public List<EnvironmentSkinChunk> environments;
}
