using System.Collections.Generic;

/// <summary>
/// The cohort and the ids of its main endless levels LevelLoaderPreview shows.
/// </summary>
[System.Serializable]
public struct CohortPreviewStruct
{
    public string cohortName;
    public List<int> levelsToLoad;
}
