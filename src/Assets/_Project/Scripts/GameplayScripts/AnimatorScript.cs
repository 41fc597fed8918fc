/*
 * Plays one clip in segments: each keyFrames entry gives a start and end time, and Update stops
 * the clip at the current segment's end.
 */
using UnityEngine;

public class AnimatorScript : MonoBehaviour {

	[SerializeField] private Animation anim;
	[SerializeField] private string animationName;
	[SerializeField] private AnimationKeys[] keyFrames;
	private int currentKeyFrame;

	public void PlayAnimation()
	{
		if (anim.isPlaying)
			return;
		
		if (keyFrames.Length > 0)
			anim [animationName].time = keyFrames [currentKeyFrame].startTime;

		anim.Play ();

	}

	// Update is called once per frame
	void Update () {
		if (anim != null && keyFrames != null && keyFrames.Length > 0) {
			if (anim.isPlaying &&  anim [animationName].time >= keyFrames [currentKeyFrame].endTime) {
				anim.Stop ();
				// Wraps around, so with three entries index 2 becomes 3 % 3 = 0, and the next
				// PlayAnimation starts from that segment.
				currentKeyFrame++;
				currentKeyFrame %= keyFrames.Length;
				anim [animationName].time = keyFrames [currentKeyFrame].startTime;
			}
		}
	}
}
