/// <summary>
/// The level a level selector plays for a cohort.
/// </summary>
[System.Serializable]
public class CohortLevels
{
    public string cohortName;
    public string levelName;
}
