global using FeverType = FeverTypes;

/// <summary>
/// A fever: its type and what triggers it (a struct, so the session's current fever reads None before any).
/// </summary>
[System.Serializable]
public struct FeverInfo
{
    public FeverTypes feverType;
    public FeverTypeTriggers feverTrigger;
}

public enum FeverTypes
{
    None,
    Type1,
    Type2,
    Type3,
    Type4
}

public enum FeverTypeTriggers
{
    Perfect,
    Pace,
    DeathStreak
}
