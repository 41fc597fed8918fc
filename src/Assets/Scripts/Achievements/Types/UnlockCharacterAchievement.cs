/*
 * Counts character unlocks and completes the achievement once the count reaches the target.
 */
using UnityEngine;

public class UnlockCharacterAchievement : Achievement {


	public UnlockCharacterAchievement(){

		currentTarget = 0;
	}

	protected override void StartTracking(){
		base.StartTracking ();

		// Scribe a los delegados
		ActionsController.Instance.onUnlockChar += OnUnlockCharacter;
	}


	protected override void EndTraking(){
		base.EndTraking ();

		// des-scribes a los delegados
		ActionsController.Instance.onUnlockChar -=	OnUnlockCharacter;
	}


	protected override void OnComplete(){
		base.OnComplete ();
	}

	void OnUnlockCharacter(){
		currentTarget ++;

		if (currentTarget >= data.achievementTarget) {

			// The count is set to -1 before OnComplete, so if tracking continues, the next unlock
			// brings it to 0 rather than past the target.
			currentTarget = -1;
			OnComplete ();
		}
	}

}
