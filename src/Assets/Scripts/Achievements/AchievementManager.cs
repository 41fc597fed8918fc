using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Creates the achievements the design gives, and shows the ones unlocked since the last look.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    private const string DESIGN_FILE = "Achievements";

    private List<Achievement> achievements = new List<Achievement>();
    private List<Achievement> unlockedAchievements = new List<Achievement>();

    /// <summary>
    /// The progress of the locked achievement closest to its target (0..1).
    /// </summary>
    public float CurrentProgress
    {
        get
        {
            float _progress = 0;
            foreach (Achievement _achievement in achievements)
            {
                if (!GameManager.Instance.userData.savedData.characters.Contains(_achievement.data.unlockCharacterId) && _achievement.data.achievementTarget > 0)
                {
                    _progress = Mathf.Max(_progress, Mathf.Clamp01((float)_achievement.currentTarget / _achievement.data.achievementTarget));
                }
            }
            return _progress;
        }
    }

    /// <summary>
    /// Creates the achievements of the design file (Resources/Achievements), each of the class its data names.
    /// </summary>
    public void Init()
    {
        AchievementsDesign _design = JsonUtility.FromJson<AchievementsDesign>(Resources.Load<TextAsset>(DESIGN_FILE).text);

        foreach (AchievementData _data in _design.achievements)
        {
            Achievement _achievement = (Achievement)Activator.CreateInstance(Type.GetType(_data.achievementType));
            _achievement.Init(_data);
            achievements.Add(_achievement);
        }
    }

    public void AddUnlockedAchievement(Achievement _achievement)
    {
        unlockedAchievements.Add(_achievement);
    }

    /// <summary>
    /// Shows each achievement unlocked since the last call, one popup after the other once the open one has closed,
    /// then calls _onDone.
    /// </summary>
    public void GetUnlockedAchievements(Action _onDone = null)
    {
        List<Achievement> _toShow = new List<Achievement>(unlockedAchievements);
        unlockedAchievements.Clear();

        StartCoroutine(ShowUnlockedAchievements(_toShow, _onDone));
    }

    private IEnumerator ShowUnlockedAchievements(List<Achievement> _toShow, Action _onDone)
    {
        while (UIManager.Instance.unlockBallPopup.gameObject.activeSelf)
        {
            yield return null;
        }

        foreach (Achievement _achievement in _toShow)
        {
            int _characterId = _achievement.data.unlockCharacterId;
            UIManager.Instance.OpenUnlockBallPopup(_achievement.data,
                () => GameManager.Instance.skinManager.SetPlayerSkin(_characterId),
                () => UIManager.Instance.unlockBallPopup.Close());

            while (UIManager.Instance.unlockBallPopup.gameObject.activeSelf)
            {
                yield return null;
            }
        }

        _onDone?.Invoke();
    }

    public void ClearUnlockedAchievements()
    {
        unlockedAchievements.Clear();
    }

    /// <summary>
    /// The achievements in the order of the characters they unlock.
    /// </summary>
    public List<Achievement> GetAllAchievementsInOrder()
    {
        return achievements.OrderBy(_achievement => _achievement.data.unlockCharacterId).ToList();
    }

    public AchievementData GetAchievementData(int _skinId)
    {
        Achievement _achievement = GetAchievement(_skinId);
        return _achievement != null ? _achievement.data : null;
    }

    public int CurrentAchievementProgress(int _skinId)
    {
        Achievement _achievement = GetAchievement(_skinId);
        return _achievement != null ? _achievement.currentTarget : 0;
    }

    private Achievement GetAchievement(int _skinId)
    {
        return achievements.Find(_achievement => _achievement.data.unlockCharacterId == _skinId);
    }
}
