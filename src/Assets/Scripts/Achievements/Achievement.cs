using UnityEngine;

/// <summary>
/// An achievement: tracks its events until its target is reached, then unlocks its character.
/// </summary>
public class Achievement
{
    private const string PROGRESS_KEY = "ACHIEVEMENT-";

    public AchievementData data;

    private int target;

    /// <summary>The progress towards data.achievementTarget, kept in the PlayerPrefs.</summary>
    public int currentTarget
    {
        get { return target; }
        set
        {
            target = value;
            if (data != null)
            {
                PlayerPrefs.SetInt(PROGRESS_KEY + data.achievementId, target);
            }
        }
    }

    /// <summary>
    /// Starts the achievement: loads its progress and tracks it while its character is locked.
    /// </summary>
    public void Init(AchievementData _data)
    {
        data = _data;
        LoadProgress();

        if (!GameManager.Instance.userData.savedData.characters.Contains(data.unlockCharacterId))
        {
            StartTracking();
        }
    }

    public virtual void LoadProgress()
    {
        target = PlayerPrefs.GetInt(PROGRESS_KEY + data.achievementId, target);
    }

    protected virtual void StartTracking()
    {
    }

    protected virtual void EndTraking()
    {
    }

    protected virtual void OnComplete()
    {
        EndTraking();

        //queued before the unlock: the unlock can complete another achievement, whose popup comes after this one
        GameManager.Instance.achManager.AddUnlockedAchievement(this);
        GameManager.Instance.skinManager.UnlockCharacter(data.unlockCharacterId);
        GameManager.Instance.userData.savedData.HasUnplayedSkin = true;
    }
}
