/*
 * Stops every non-null Animation in animToStop. OnCollect also destroys this object, while
 * OnInteract leaves it in place.
 */
using UnityEngine;

public class AnimationStopper : MonoBehaviour, IInteractableObject {

	[SerializeField]Animation[] animToStop;

	public void OnCollect()
	{
		StopAnimations ();
		Destroy (gameObject);
	}

	public void OnInteract()
	{
		StopAnimations ();
	}

	void StopAnimations(){
		if (animToStop.Length > 0) {
			foreach (Animation anim in animToStop) {
				if (anim != null) {
					anim.Stop ();
				}
			}
		}
	}
}
