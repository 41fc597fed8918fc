using System.Collections.Generic;

/// <summary>
/// An achievement as the design gives it (Resources/Achievements): its class, its target and the character it unlocks.
/// </summary>
[System.Serializable]
public class AchievementData
{
    public int achievementId;
    public string achievementType;
    public int unlockCharacterId;
    public int achievementTarget;
    public string popupUnlockInfo;
}

[System.Serializable]
public class AchievementsDesign
{
    public List<AchievementData> achievements;
}
