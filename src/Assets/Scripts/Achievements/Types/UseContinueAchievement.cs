/*
 * Counts each use of a continue and completes the achievement once that count reaches the target.
 */
using UnityEngine;

public class UseContinueAchievement : Achievement {


	public UseContinueAchievement(){

		currentTarget = 0;
	}

	protected override void StartTracking(){
		base.StartTracking ();

		// Scribe a los delegados
		ActionsController.Instance.onUseContinue += OnUseContinue;
	}


	protected override void EndTraking(){
		base.EndTraking ();

		// des-scribes a los delegados
		ActionsController.Instance.onUseContinue -= OnUseContinue;
	}


	protected override void OnComplete(){
		base.OnComplete ();
	}

	void OnUseContinue(){

		// Progress only grows, so with a target of 1 the first continue completes it.
		currentTarget++;

		if (currentTarget >= data.achievementTarget) {
			OnComplete ();
		}

	}

}
