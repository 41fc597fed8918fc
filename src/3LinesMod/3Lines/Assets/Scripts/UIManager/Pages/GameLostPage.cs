/*
 * Game-over page. When shown it displays the banner, shows an interstitial unless ads are removed,
 * blurs the camera, and adds a loss to the saved record of the level that was playing, both in
 * total and for this session. SetupInformation then shows the run score, resets it to zero, and
 * offers a skip button once an unfinished level has been lost often enough. Skipping plays a
 * rewarded ad and unlocks the level if the ad was watched.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameLostPage : AbstractMenuPage
{
	[Space (40)]
	[Header ("Dev Parameters")]
	[SerializeField]
	private Text uiScore;

	[SerializeField]
	private GameObject skipLevelObject;

	private LevelInformation levelInformation;

	[Header ("Design Parameters")]
	[SerializeField]
	private int totalLostsToDisplaySkipLevel = 5;
	[SerializeField]
	private int currentSessionLostsToDisplaySkipLevel = 1;

	public override void Show ()
	{
		base.Show ();
		GameManager.Instance.adsController.ShowBanner ();
		//Check Settings Remove Ads Tag
		if (!GameManager.Instance.userData.savedData.RemoveAds)
		{
			//Show INTERSTITIAL         
			GameManager.Instance.adsController.ShowInterstitial (null);
		}
		GameManager.Instance.playerManager.cameraFollow.StartBlur ();

		var _info = GameManager.Instance.levelController.currentLevel;
		// Looks up the level's record by index and by the current level's extreme flag.
		levelInformation = GameManager.Instance.userData.savedData.GetOrCreateModInfo (_info.playerType, _info.world).
		GetLevel (_info.levelIndex, _info.isExtreme);

		levelInformation.LostTimes++;
		levelInformation.currentSessionLost++;

		SetupInformation ();
	}

	public override void Hide (OnHideAnimationEnd _hide)
	{
		// The blur stops before the base hide animation starts.
		GameManager.Instance.playerManager.cameraFollow.StopBlur ();
		base.Hide (_hide);
	}

	private void SetupInformation ()
	{
		uiScore.text = GameManager.Instance.userData.currentSession.currentScore.ToString ();
		// The score is cleared once it has been shown, so a replay starts from zero.
		GameManager.Instance.userData.currentSession.currentScore = 0;

		//Skip Level
		if (!levelInformation.Finished &&
		levelInformation.LostTimes >= totalLostsToDisplaySkipLevel &&
		levelInformation.currentSessionLost > currentSessionLostsToDisplaySkipLevel)
		{
			skipLevelObject.SetActive (true);
		}
		else
		{
			skipLevelObject.SetActive (false);
		}
	}

	public void OnReplayButton ()
	{
		// Replay restarts with the current LevelInfo as it is, without rebuilding it.
		ActionsController.Instance.SendOnStartGame (GameManager.Instance.levelController.currentLevel, false);
		UIManager.Instance.ChangePage ((int)MenuPages.InGamePage);
		ActionsController.Instance.SendPlayButtonSound ();
		ActionsController.Instance.SendOnButtonEvent ("GameLostPage-Replay");
	}

	public void OnSkipLevelButton ()
	{
		ActionsController.Instance.SendOnButtonEvent ("GameLostPage-SkipLevel");
		ActionsController.Instance.SendPlayButtonSound ();
		GameManager.Instance.adsController.DisplayRewarded (OnSkipLevelComplete);
	}

	public void OnSkipLevelComplete (bool _done)
	{
		if (_done)
		{
			// Only a completed rewarded video unlocks the level; a cancel only logs.
			GameManager.Instance.levelController.currentLevel.OnUnlock ();
		}
		else
		{
			Debug.Log ("[GameLostPage] The video was canceled");
		}
	}

	public void OnHomePage ()
	{
		ActionsController.Instance.SendOnButtonEvent ("GameLostPage-Home");
		UIManager.Instance.ChangePage ((int)MenuPages.MainPage);
		ActionsController.Instance.SendPlayButtonSound ();
	}

}
