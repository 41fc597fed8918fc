/*
 * Tracks the best score saved for the main mode, rechecks it on every score event, and completes
 * once it reaches the target.
 */
using UnityEngine;

public class ScoreAchievement : Achievement {

	public ScoreAchievement(){
		
		currentTarget = 0;
	}

	public override void LoadProgress(){
		
		base.LoadProgress ();

	}

	protected override void StartTracking(){
		base.StartTracking ();

		// Scribe a los delegados
		ActionsController.Instance.onScore += OnPlayerScore;
	}


	protected override void EndTraking(){
		base.EndTraking ();

		// des-scribes a los delegados
		ActionsController.Instance.onScore -= OnPlayerScore;
	}


	protected override void OnComplete(){
		base.OnComplete ();
	}

	void OnPlayerScore(){
		
		// The value is read from saved data, not counted, so progress mirrors whatever best score
		// is stored rather than the number of score events received.
		currentTarget = GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentBestScore;

		if (currentTarget >= data.achievementTarget) {
			OnComplete ();
		}
	}
}
