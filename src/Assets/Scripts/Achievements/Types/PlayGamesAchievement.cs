/*
 * Counts games toward a target, adding one for each onGamePlayed event and each afterFinishLevel
 * event.
 */
using UnityEngine;

public class PlayGamesAchievement : Achievement{


	public PlayGamesAchievement(){

		// starts value
		currentTarget = 0;
	}

	protected override void StartTracking(){
		base.StartTracking ();

		// Scribe a los delegados
		ActionsController.Instance.onGamePlayed += OnGamePlayed;
		// Both events call the same handler, so a game that raises both events counts twice.
		ActionsController.Instance.afterFinishLevel += OnGamePlayed;
	}


	protected override void EndTraking(){
		base.EndTraking ();

		// des-scribes a los delegados
		ActionsController.Instance.onGamePlayed -= OnGamePlayed;

		ActionsController.Instance.afterFinishLevel -= OnGamePlayed;
	}


	protected override void OnComplete(){
		base.OnComplete ();
	}

	void OnGamePlayed(){
		
		// With a target of 3, the third call brings the count to 3 and triggers OnComplete.
		currentTarget++;

		if (currentTarget >= data.achievementTarget) {
			OnComplete ();
		}

	}
}
