/*
 * Keeps the highest endless score reached in any level flagged as a mode. It updates only when a
 * played game's session score is at least the stored value, and completes once that score reaches
 * the target.
 */
using UnityEngine;

public class ScoreOnModeAchievement : Achievement {

	public ScoreOnModeAchievement(){
		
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

		// un modo
		if (playerLevel.isendless) {
			
			if (playerLevel.isMode) {
				
				// The <= comparison keeps currentTarget as a running maximum: scores of 40 and
				// then 25 leave 40, while an equal score rewrites the same value and checks
				// completion again.
				if (currentTarget <= GameManager.Instance.userData.currentSession.currentEndlessScore) {

					Debug.LogError ("Current target " + currentTarget);
					currentTarget = GameManager.Instance.userData.currentSession.currentEndlessScore;

					if (currentTarget >= data.achievementTarget) {
						OnComplete ();
					}

				}
			}

		}
	}



}
