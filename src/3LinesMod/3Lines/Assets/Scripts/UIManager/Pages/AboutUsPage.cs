/*
 * About page: hides the ad banner when shown, and its buttons open external links, most of them
 * read from the shared design settings.
 */
using UnityEngine;

public class AboutUsPage : AbstractMenuPage
{

	public override void Show ()
	{
		base.Show ();
		GameManager.Instance.projectSDK.HideBanner ();
	}

	/// <summary>
	/// This social link is written into the code, while the others come from the design settings.
	/// </summary>
	public void OnFacebookBtn ()
	{
		ActionsController.Instance.SendPlayButtonSound ();
		Application.OpenURL ("https://www.facebook.com/valviRix/");
	}

	public void OnInstagramBtn ()
	{
		ActionsController.Instance.SendPlayButtonSound ();
		Application.OpenURL (DesignData.Instance.Settings.instagramPage);
	}

	public void OnCheckOutButton ()
	{
		ActionsController.Instance.SendPlayButtonSound ();
		Application.OpenURL (DesignData.Instance.Settings.androidProducerStorePage);
	}

	public void HomeButton ()
	{
		ActionsController.Instance.SendPlayButtonSound ();
		// Returns to whichever page was open before, not to a fixed page.
		UIManager.Instance.BackPage ();
	}

	/// <summary>
	/// These three links open without the button sound that the other buttons play.
	/// </summary>
	public void OnNewsletterButton ()
	{
		Application.OpenURL (DesignData.Instance.Settings.newsletterLink);
	}

	public void OnCheckGamesButton ()
	{
		Application.OpenURL (DesignData.Instance.Settings.checkGamesLink);
	}

	public void OnFeedbackButton ()
	{
		Application.OpenURL (DesignData.Instance.Settings.feedbackLink);
	}
}
