/*
 * Drives a fever effect by clip position: the first clip is the start, the second plays after it
 * ends, and the third is the exit before the object is hidden. Clip names are collected on the
 * first EnableAnimations, so DisableAnimations needs that call to have run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FeverAnimation : MonoBehaviour
{
	[SerializeField] Animation feverAnimation;
	//Animations
	private string[] animationsName;
	private bool animationsSet;
	
	private void SetupAnimation()
	{
		animationsName = new string[feverAnimation.GetClipCount()];
		int animIndex = 0;
		// The name order follows the Animation's state enumeration, and the index-based roles
		// above depend on it.
		foreach(AnimationState animationState in feverAnimation)
		{			
			animationsName[animIndex] = animationState.name;
			animIndex++;
		}
		animationsSet = true;
	}
	
	public void EnableAnimations()
	{
		if(!animationsSet)
		{
			SetupAnimation();
		}
		gameObject.SetActive(true);
		StartCoroutine("PlayStartAnimation");
	}
	
	public void DisableAnimations()
	{
		if(animationsName.Length > 1)
		{
			feverAnimation.Stop(animationsName[1]); //stop Enter
		}
		StartCoroutine("StopAnimations");
	}
	
	IEnumerator PlayStartAnimation()
	{
		// At least two clips are needed; with only one clip, nothing plays.
		if(animationsName.Length > 1)
		{
			feverAnimation.Play(animationsName[0]); // FeverStart
			while(feverAnimation.IsPlaying(animationsName[0]))
			{
				yield return new WaitForEndOfFrame();
			}
			
			if(animationsName.Length > 1)
			{
				feverAnimation.Play(animationsName[1]);
			}
		}
	}
	
	IEnumerator StopAnimations()
	{
		// Without a third clip, the object is hidden at once.
		if(animationsName.Length > 2)
		{
			feverAnimation.Play(animationsName[2]);
			while(feverAnimation.IsPlaying(animationsName[2]))
			{
				yield return new WaitForEndOfFrame();
			}
		}
		gameObject.SetActive(false);
	}
}
