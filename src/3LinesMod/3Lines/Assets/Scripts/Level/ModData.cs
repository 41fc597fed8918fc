/*
 * Drives one game mode's menu card and starts its runs. On enable it reads the saved progress for
 * this player type and world and fills the level counter, best-score text, progress slider and
 * three star fill bars. The buttons then open the level selector, start the next unlocked normal
 * level, or start the endless level. Both launch paths pick an environment skin, build a
 * LevelSetting and LevelInfo whose callbacks lead back here, store it as the current level, load
 * it and switch to the in-game page. Losing an endless run with a new record updates the best
 * score and stars, and a second later may show the next-star popup.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public class ModData : MonoBehaviour
{
	//data
	[Header ("Design Parameters")]
	public string modeCohort;
	public PlayerType playerType;
	public World world;
	public LavaSettings lava;
	public string iosEndlessLdb;
	public string androidEndlessLdb;
	/// <summary>
	/// Set in Awake from androidEndlessLdb and used as the target when an endless best score is
	/// posted.
	/// </summary>
	private string leaderboardId;

	[SerializeField]
	private GameObject lockedContainer;
	[SerializeField]
	private GameObject unlockedContainer;

	/// <summary>
	/// Endless scores needed for one, two and three stars; the fill math below needs first &lt;
	/// second &lt; third, since the gaps between limits are used as divisors.
	/// </summary>
	[SerializeField]
	private int firstStarLimit;
	[SerializeField]
	private int secondStarLimit;
	[SerializeField]
	private int thirdStarLimit;
	/// <summary>
	/// The mode counts as unlocked once the saved global endless level index is strictly above this
	/// value, and the locked message quotes it.
	/// </summary>
	public int minLevelUnlock = 3;

	/// <summary>
	/// Level data used for every endless run; levels is the normal campaign in play order, while
	/// extremeLevels only adds to the shown total and goes to the selector.
	/// </summary>
	public LevelStruct endlessLevel;
	public List<LevelStruct> levels;
	public List<LevelStruct> extremeLevels;

	//UI
	[Space (30)]
	[Header ("Dev Parameters")]
	[SerializeField]
	private Text uiLevelCurrent;
	[SerializeField]
	private Text uiLevelMax;
	[SerializeField]
	private Text uiLevelMaxLocked;
	[SerializeField]
	private Text uiEndlessMaxScore;
	[SerializeField]
	private Slider levelsProgress;

	[SerializeField]
	private Image starOneProgress;
	[SerializeField]
	private Image starTwoProgress;
	[SerializeField]
	private Image starThreeProgress;

	[SerializeField]
	private GameObject playLevelsButton;
	[SerializeField]
	private GameObject finishedLevelsObject;

	/// <summary>
	/// Smallest visible fill for a star bar once it has any progress: non-zero fills are rescaled
	/// into 0.2 to 1.0.
	/// </summary>
	private const float progressionStarOffset = 0.2f;

	/// <summary>
	/// Lowest endless level at which the next-star popup may show again; it starts at 0, is raised
	/// after each popup and is never reset here, so a tier is shown only once.
	/// </summary>
	private int nextStarTreshold;

	private void Awake ()
	{
		leaderboardId = androidEndlessLdb;
	}

	private void OnEnable ()
	{
		// Refreshes the card each time the object is activated, so progress from a finished run
		// appears when the menu returns.
		Init (GameManager.Instance.userData.savedData.GetOrCreateModInfo (playerType, world));
	}

	private void OnPlayerDeath ()
	{
		// Reacts only to endless runs with this mode's player type; normal runs are ignored.
		if (GameManager.Instance.levelController.currentLevel.isendless &&
		GameManager.Instance.levelController.currentLevel.playerType == playerType)
			Invoke ("ShowNextStarPopup", 1.0f);
	}

	private void ShowNextStarPopup ()
	{
		var _data = GameManager.Instance.userData.savedData.GetOrCreateModInfo (playerType, world);
		// Picks the tier the saved endless level has reached, but only at or past
		// nextStarTreshold. With limits 10/20/30: level 12 opens the popup targeting 20 and raises
		// the threshold to 20; a later 15 shows nothing; 25 targets 30.
		if (_data.CurrentEndlessLevel >= firstStarLimit &&
		_data.CurrentEndlessLevel < secondStarLimit &&
		_data.CurrentEndlessLevel >= nextStarTreshold)
		{
			nextStarTreshold = secondStarLimit;
			UIManager.Instance.nextStarPopup.OpenPopup (_data.CurrentStars, _data.CurrentEndlessLevel, secondStarLimit);
		}
		else if (_data.CurrentEndlessLevel >= secondStarLimit &&
		_data.CurrentEndlessLevel < thirdStarLimit &&
		_data.CurrentEndlessLevel >= nextStarTreshold)
		{
			nextStarTreshold = thirdStarLimit;
			UIManager.Instance.nextStarPopup.OpenPopup (_data.CurrentStars, _data.CurrentEndlessLevel, thirdStarLimit);
		}
		else if (_data.CurrentEndlessLevel >= thirdStarLimit &&
		_data.CurrentEndlessLevel >= nextStarTreshold)
		{
			// Past the third star there is no further target, so int.MaxValue both blocks later
			// popups and is passed as the target.
			nextStarTreshold = int.MaxValue;
			UIManager.Instance.nextStarPopup.OpenPopup (_data.CurrentStars, _data.CurrentEndlessLevel, int.MaxValue);
		}
	}

	private void Init (ModInformation _levelinfo)
	{
		if (_levelinfo != null)
		{
			// Unlocking depends on the global endless level index, not on this mode's own
			// progress.
			bool _unlocked = GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex > minLevelUnlock;

			unlockedContainer.SetActive (_unlocked);
			lockedContainer.SetActive (!_unlocked);

			// Shows unlocked normal levels, capped at the normal count, over normal plus extreme.
			// With 5 normal, 3 extreme and CurrentUnlockedLevel 7 it reads 5/8.
			uiLevelCurrent.text = Mathf.Min (_levelinfo.CurrentUnlockedLevel, levels.Count) + "/" +
			(levels.Count + extremeLevels.Count);
			uiLevelMaxLocked.text = "0/" + (levels.Count + extremeLevels.Count);

			// Score target for the next star: the first limit at 0 stars, the second at 1, the
			// third at 2, and -1 (no suffix shown) once all three are earned.
			int _nextStar = _levelinfo.CurrentStars == 0 ? firstStarLimit :
			_levelinfo.CurrentStars == 1 ? secondStarLimit :
			_levelinfo.CurrentStars == 2 ? thirdStarLimit : -1;
			uiEndlessMaxScore.text = _levelinfo.CurrentBestScore + (_nextStar >= 0 ? "/" + _nextStar : string.Empty);

			// CurrentUnlockedLevel is 1-based, so subtracting 1 gives the number of completed
			// levels; with 4 unlocked out of 10 the slider reads 0.3.
			levelsProgress.value = (float) (_levelinfo.CurrentUnlockedLevel - 1) / levels.Count;

			// Each bar is the best score's progress through its own band: 0 to first, first to
			// second, second to third. With 10/20/30 and a best of 15: star one 1.5*0.8+0.2 = 1.4
			// (drawn full), star two 0.5*0.8+0.2 = 0.6, star three negative (drawn empty).
			float _fill = (float) _levelinfo.CurrentBestScore / firstStarLimit;
			// Zero or negative progress is not rescaled, so an untouched star stays empty instead
			// of showing the 0.2 offset.
			if (_fill > 0)
				_fill = _fill * 0.8f + progressionStarOffset;

			starOneProgress.fillAmount = _fill;
			_fill = (float) (_levelinfo.CurrentBestScore - firstStarLimit) /
			(secondStarLimit - firstStarLimit);

			if (_fill > 0)
				_fill = _fill * 0.8f + progressionStarOffset;
			starTwoProgress.fillAmount = _fill;
			_fill = (float) (_levelinfo.CurrentBestScore - secondStarLimit) / (thirdStarLimit - secondStarLimit);

			if (_fill > 0)
				_fill = _fill * 0.8f + progressionStarOffset;
			starThreeProgress.fillAmount = _fill;

			// All normal levels count as done once the unlocked pointer passes the last one; the
			// play button is then replaced by the finished marker.
			bool _completed = _levelinfo.CurrentUnlockedLevel > levels.Count;
			playLevelsButton.SetActive (!_completed);
			finishedLevelsObject.SetActive (_completed);
		}
	}

	public void OnPlayLockedButton ()
	{
		ActionsController.Instance.SendPlayButtonSound ();
		UIManager.Instance.OpenInformationPopup ("LOCKED", "Complete level " + minLevelUnlock + " to unlock this mode!", "OK!", null);
	}

	public void OnStarButton ()
	{
		var _data = GameManager.Instance.userData.savedData.GetOrCreateModInfo (playerType, world);
		// The nested conditional takes the first limit the best score is still below, or
		// int.MaxValue when all three are reached, and int.MaxValue suppresses the popup.
		var _currentStarScore = _data.CurrentBestScore >= firstStarLimit ? _data.CurrentBestScore >= secondStarLimit ?
		_data.CurrentBestScore >= thirdStarLimit ? int.MaxValue : thirdStarLimit : secondStarLimit : firstStarLimit;

		if (_currentStarScore != int.MaxValue)
		{
			UIManager.Instance.OpenInformationPopup ("Unlock Star", "Score " + _currentStarScore + " to unlock next star", "Ok", null);
		}
	}

	public void OnLevelsButton ()
	{
		// Passes the level arrays, saved progress, player type, world and lava settings to the
		// selector page through the current session, then switches to that page.
		GameManager.Instance.userData.currentSession.currentPageLevel = new LevelParameters (levels.ConvertAll (_l => _l.level).ToArray (), extremeLevels.ConvertAll (_l => _l.level).ToArray (), GameManager.Instance.userData.savedData.GetOrCreateModInfo (playerType, world), playerType, world, lava);
		UIManager.Instance.ChangePage ((int) MenuPages.ModLevelSelectorPage);
	}

	public void OnPlayNormalMode ()
	{
		GameManager.Instance.ChangeModeCohort (modeCohort);
		GameManager.Instance.userData.savedData.HasPlayedModes = true;

		var _data = GameManager.Instance.userData.savedData.GetOrCreateModInfo (playerType, world);

		// Plays the first level not yet finished; CurrentUnlockedLevel is 1-based, and Max turns a
		// stored 0 into index 0 instead of -1.
		var _playIndex = Mathf.Max (0, _data.CurrentUnlockedLevel - 1);
		EnvironmentSkin _skin = null;
		var _sLevel = new LevelStruct (GetLevel (_playIndex));

		// Uses the level's named skin; if none matches, it falls back to a random environment from
		// the cohort settings for that name, and keeps the current skin if that also fails.
		_skin = DesignData.Instance.EnvironmentSkinSettings.GetSkin (_sLevel.environmentName);

		if (_skin == null)
			_skin = DesignData.Instance.EnvironmentSkinSettings.GetSkin (DesignData.Instance.CohortSettings.GetRandomEnvironemnt (_sLevel.environmentName));

		if (_skin != null)
		{
			DesignData.Instance.Settings.environmentSkin = _skin;
			ActionsController.Instance.SendOnChangeEnvironmentSkin (_skin);
		}

		GameObject _innerLayer = null;
		// The inner cap layer is attached only for a positive index that exists in the loader's
		// current Layers list; index 0 or an out-of-range index means no inner layer.
		if (_sLevel.innerCapIndex > 0 && GameManager.Instance.levelLoader.Layers.Count > _sLevel.innerCapIndex)
			_innerLayer = GameManager.Instance.levelLoader.Layers[_sLevel.innerCapIndex].gameObject;

		var _finishIndexes = _sLevel.FinishLayers;
		LevelSetting _lvlS = new LevelSetting (
			_sLevel.shapeName,
			_sLevel.scaleSetting,
			_sLevel.positionSetting,
			_sLevel.colorSetting,
			_sLevel.rotationSetting,
			_innerLayer
		);

		// The finish layer is drawn at random from the level's FinishLayers, or is -1 when it has
		// none; the duration is -1 unless positive. The three callbacks send win, loss and
		// continue back to this component.
		var _lvlInfo = new LevelInfo (
			_data.modName, world, playerType, _sLevel.level, false, false, true, _playIndex, _lvlS, new LavaSettings (false),
			_finishIndexes != null && _finishIndexes.Count > 0 ? _finishIndexes[UnityEngine.Random.Range (0, _finishIndexes.Count)] : -1,
			_sLevel.levelDuration > 0 ? _sLevel.levelDuration : -1,
			GameManager.Instance.userData.savedData.CurrentCharacter, () =>
		{
			OnNormalLevelFinished ();
		}, (_score) =>
		{
			OnNormalLevelLost (_score);
		}, () =>
		{
			OnNormalLevelContinue ();
		}, null);

		GameManager.Instance.levelController.currentLevel = _lvlInfo;
		ActionsController.Instance.SendOnStartGame (_lvlInfo, false);
		GameManager.Instance.levelLoader.LoadLevel (_lvlInfo.level, world, _lvlS, null, 0, true, null);
		// Set only after LoadLevel, because it reads the layer count of the level just loaded.
		_lvlInfo.finishTarget = GameManager.Instance.levelLoader.layersCount;
		// True only for the last entry of levels.
		_lvlInfo.isLastLevel = _playIndex == levels.Count - 1;
		UIManager.Instance.ChangePage ((int) MenuPages.InGamePage);
	}

	private void OnNormalLevelFinished ()
	{
		// The credits page opens when the unlocked count equals levels.Count. With 10 levels,
		// finishing the last one while 10 are unlocked opens the credits page, whose Show raises
		// the count to 11, which Init then treats as completed.
		var _levelsSteps = GameManager.Instance.userData.savedData.GetModUnlockedLevel (playerType, world);

		if (_levelsSteps == levels.Count)
			UIManager.Instance.ChangePage ((int) MenuPages.CreditModePage);
		else
			UIManager.Instance.ChangePage ((int) MenuPages.WinEndlessPage);
	}

	private void OnNormalLevelLost (int _score)
	{
		var _data = GameManager.Instance.userData.savedData.GetOrCreateModInfo (playerType, world);
		UIManager.Instance.ChangePage ((int) MenuPages.GameOverPage);
	}

	private void OnNormalLevelContinue ()
	{
		// Clears the loader's saved layer indexes before relaunching, so the retry loads the same
		// unlocked level afresh.
		GameManager.Instance.levelLoader.ClearSavedIndexes ();
		OnPlayNormalMode ();
	}

	public void OnContinue ()
	{
		// Adds the session score to soft currency before relaunching.
		GameManager.Instance.userData.savedData.SoftCurrency +=
		GameManager.Instance.userData.currentSession.currentScore;
		OnPlayNormalMode ();
	}

	private void OnLevelLost (int _score)
	{
		OnPlayerDeath ();
		UIManager.Instance.ChangePage ((int) MenuPages.GameOverPage);
	}

	public void OnPlayEndlessMode ()
	{
		GameManager.Instance.ChangeModeCohort (modeCohort);
		GameManager.Instance.userData.savedData.HasPlayedModes = true;

		var _data = GameManager.Instance.userData.savedData.GetOrCreateModInfo (playerType, world);

		EnvironmentSkin _skin = null;
		// Endless runs always use endlessLevel and index 0, and pass only a loss callback.
		var _sLevel = new LevelStruct (endlessLevel);

		_skin = DesignData.Instance.EnvironmentSkinSettings.GetSkin (_sLevel.environmentName);

		if (_skin == null)
			_skin = DesignData.Instance.EnvironmentSkinSettings.GetSkin (DesignData.Instance.CohortSettings.GetRandomEnvironemnt (_sLevel.environmentName));

		if (_skin != null)
		{
			DesignData.Instance.Settings.environmentSkin = _skin;
			ActionsController.Instance.SendOnChangeEnvironmentSkin (_skin);
		}

		GameObject _innerLayer = null;
		if (_sLevel.innerCapIndex > 0 && GameManager.Instance.levelLoader.Layers.Count > _sLevel.innerCapIndex)
			_innerLayer = GameManager.Instance.levelLoader.Layers[_sLevel.innerCapIndex].gameObject;

		var _finishIndexes = _sLevel.FinishLayers;
		LevelSetting _lvlS = new LevelSetting (
			_sLevel.shapeName,
			_sLevel.scaleSetting,
			_sLevel.positionSetting,
			_sLevel.colorSetting,
			_sLevel.rotationSetting,
			_innerLayer
		);

		var _lvlInfo = new LevelInfo (
			_data.modName, world, playerType, _sLevel.level, true, false, true, 0, _lvlS, new LavaSettings (false),
			_finishIndexes != null && _finishIndexes.Count > 0 ? _finishIndexes[UnityEngine.Random.Range (0, _finishIndexes.Count)] : -1,
			_sLevel.levelDuration > 0 ? _sLevel.levelDuration : -1,
			GameManager.Instance.userData.savedData.CurrentCharacter, null, (_score) =>
		{
			OnEndlessLevelLost (_score);
		}, null, null);

		GameManager.Instance.levelController.currentLevel = _lvlInfo;
		ActionsController.Instance.SendOnStartGame (_lvlInfo, false);
		GameManager.Instance.levelLoader.LoadLevel (_lvlInfo.level, world, _lvlS, null, 0, true, null);
		_lvlInfo.finishTarget = GameManager.Instance.levelLoader.layersCount;
		UIManager.Instance.ChangePage ((int) MenuPages.InGamePage);
	}

	public void OnEndlessLevelLost (int _score)
	{
		var _data = GameManager.Instance.userData.savedData.GetOrCreateModInfo (playerType, world);
		// A run counts as a record only if the score is above the stored endless level. Then the
		// best score, endless level and stars are all taken from it, and the popup check is
		// scheduled; a tie or a lower score only shows the game-over page.
		if (_score > _data.CurrentEndlessLevel)
		{
			UIManager.Instance.ChangePage ((int) MenuPages.GameOverPage);
			_data.CurrentBestScore = _score;
			ActionsController.Instance.SendOnBestScore ();
			GameManager.Instance.projectSDK.PostToLeaderboard (leaderboardId, _score);
			_data.CurrentEndlessLevel = _score;
			// StarsNb never lowers the stored star count.
			_data.CurrentStars = StarsNb (_score);
			OnPlayerDeath ();
		}
		else
		{
			UIManager.Instance.ChangePage ((int) MenuPages.GameOverPage);
		}
	}

	private int StarsNb (int _score)
	{
		// Maps the score to 0-3 stars by the limits, then returns the larger of that and the saved
		// count. With 10/20/30, a score of 25 gives 2, but a saved 3 is kept.
		int _currentFinalStarCount = 0;

		if (_score >= firstStarLimit && _score < secondStarLimit)
			_currentFinalStarCount = 1;
		else if (_score >= secondStarLimit && _score < thirdStarLimit)
			_currentFinalStarCount = 2;
		else if (_score >= thirdStarLimit)
			_currentFinalStarCount = 3;

		var _oldStarCount = GameManager.Instance.userData.savedData.GetOrCreateModInfo (playerType, world).CurrentStars;

		if (_currentFinalStarCount >= _oldStarCount)
			return _currentFinalStarCount;
		else
			return _oldStarCount;
	}

	private LevelStruct GetLevel (int _currentIndex)
	{
		// Returns levels[_currentIndex], or null when the index is outside the list.
		for (int i = 0; i < levels.Count; i++)
		{
			if (i == _currentIndex)
				return levels[i];
		}

		return null;
	}
}
