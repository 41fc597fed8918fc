/*
 * Completes the achievement when one endless run, played as the main endless player type, reaches
 * the target score. The score is checked each time a game is reported as played.
 */
using UnityEngine;

public class OneSessionScoreAchievement : Achievement {


	public OneSessionScoreAchievement(){

		currentTarget = 0;
	}

	protected override void StartTracking(){
		base.StartTracking ();

		// Scribe a los delegados
		ActionsController.Instance.onGamePlayed += OnGamePlayed;
	}


	protected override void EndTraking(){
		base.EndTraking ();

		// des-scribes a los delegados
		ActionsController.Instance.onGamePlayed -= OnGamePlayed;
	}


	protected override void OnComplete(){
		base.OnComplete ();
	}

	void OnGamePlayed(){

		LevelInfo playerLevel = GameManager.Instance.levelController.currentLevel;

		// us es endless
		if (playerLevel.isendless) {

			// es el main endless
			if (playerLevel.playerType == DesignData.Instance.Settings.mainEndlessPlayerType) {

				// The session's endless score overwrites the progress instead of adding to it, so
				// progress reflects the latest such run: runs of 80 and then 50 leave 50.
				currentTarget = GameManager.Instance.userData.currentSession.currentEndlessScore;

				if (currentTarget >= data.achievementTarget) {
					OnComplete ();
				}

			}
		}
	}

}
