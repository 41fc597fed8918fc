/*
 * Drives a set of Animations together. OnWakeUp plays them all and destroys this object, while
 * StopAnim pauses every state by setting its speed to 0.
 */
using UnityEngine;


public class AnimationWakeUp : MonoBehaviour {
	public Animation[] ObjectsToAnimate;
	bool animStarted;

	public void OnWakeUp()
	{
		for (int i = 0; i < ObjectsToAnimate.Length; i++) {
			ObjectsToAnimate [i].Play ();
		}
		Destroy (gameObject);
	}

	public void StartAnim()
	{
		// Play runs only on the first call, so later calls resume paused states from where they
		// stopped.
		if (!animStarted) {
			PlayAnim ();
		}
		for (int i = 0; i < ObjectsToAnimate.Length; i++) {
			foreach (AnimationState state in ObjectsToAnimate[i]) {
				state.speed = 1;
			}
		}
	}

	void PlayAnim(){
		for (int i = 0; i < ObjectsToAnimate.Length; i++) {
			ObjectsToAnimate [i].Play ();
		}
		animStarted = true;
	}

	public void StopAnim()
	{
		for (int i = 0; i < ObjectsToAnimate.Length; i++) {
			foreach (AnimationState state in ObjectsToAnimate[i]) {
				state.speed = 0;
			}
		}
	}
}
