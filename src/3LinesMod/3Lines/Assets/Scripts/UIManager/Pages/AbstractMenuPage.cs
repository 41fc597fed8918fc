/*
 * Base for menu pages, driven by the clip order of an Animation component: the first clip is the
 * intro, the second the outro and the third the idle loop. Show activates the page and plays the
 * intro, and a coroutine waits for it to end and then starts idle. Hide plays the outro and
 * deactivates the page only once it finishes, calling the given callback first. inAnimation stays
 * true while an intro or outro plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractMenuPage : MonoBehaviour
{
	//animation

	public delegate void OnHideAnimationEnd ();

	[SerializeField]
	public Animation panelAnimation;

	[HideInInspector]
	public bool inAnimation;

	/// <summary>
	/// Clip names in the Animation component's order, read once in Awake; subclasses that override
	/// Awake must call the base method.
	/// </summary>
	private List<string> animationsName = new List<string> ();

	protected virtual void Awake ()
	{
		if (panelAnimation != null)
		{
			foreach (AnimationState _animState in panelAnimation)
			{
				animationsName.Add (_animState.name);
			}
		}
	}

	public virtual void Show ()
	{
		gameObject.SetActive (true);

		if (panelAnimation != null && animationsName.Count > 0)
		{
			panelAnimation.Stop ();
			panelAnimation.Play (animationsName[0]);
			inAnimation = true;
			// Started by its name string, so the coroutine's name must match.
			StartCoroutine ("playIdleCoroutine");
		}
	}

	public virtual void Hide (OnHideAnimationEnd _hide)
	{
		if (panelAnimation != null && animationsName.Count > 1)
		{
			panelAnimation.Stop ();
			panelAnimation.Play (animationsName[1]);
			inAnimation = true;
			StartCoroutine (HideContent (_hide));
		}
		else
		{
			// Without an outro clip the page hides at once and the callback runs right away.
			gameObject.SetActive (false);

			if (_hide != null)
				_hide ();
		}
	}

	//dynamic animations

	public void PlayIdle ()
	{
		if (panelAnimation != null && animationsName.Count > 2)
		{
			panelAnimation.Play (animationsName[2]);
		}
	}

	private IEnumerator playIdleCoroutine ()
	{
		if (panelAnimation != null && animationsName.Count > 2)
		{
			while (panelAnimation.isPlaying)
			{
				yield return new WaitForEndOfFrame ();
			}

			inAnimation = false;

			PlayIdle ();
		}
		else
		{
			inAnimation = false;
			yield return null;
		}
	}

	private IEnumerator HideContent (OnHideAnimationEnd _hide)
	{
		while (panelAnimation.isPlaying)
		{
			yield return new WaitForEndOfFrame ();
		}
		inAnimation = false;

		// The callback runs while the page is still active, before it is deactivated.
		if (_hide != null)
		{
			_hide ();
		}

		gameObject.SetActive (false);
	}
}
