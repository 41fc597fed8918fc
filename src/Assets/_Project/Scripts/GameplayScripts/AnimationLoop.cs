/*
 * Plays a clip once from its start, then each time it stops, jumps to loopStartTime and replays
 * it, so the part after that time repeats. StartAnim restarts the per-frame polling coroutine.
 */
using UnityEngine;
using System.Collections;

public class AnimationLoop : MonoBehaviour {

	[Header("Set animation to Once at WrapMode")]
	[SerializeField]Animation anim;
	[SerializeField]string animName;
	[SerializeField]float loopStartTime;

	bool hasStarted = false;
	public void StartAnim(){
		StopCoroutine("LoopAnim");
		StartCoroutine("LoopAnim");
	}

	IEnumerator LoopAnim() {

		yield return null;

		while (true) {
			if (!anim.IsPlaying (animName) && hasStarted) {
				anim [animName].time = loopStartTime;
				anim.Play (animName);
			} else if (!anim.IsPlaying (animName) && !hasStarted) {
				anim.Play (animName);
				hasStarted = true;
			}
			yield return null;
		}
	}

	void OnDestroy(){
		StopCoroutine ("LoopAnim");
	}
}
