/*
 * Credits page that hides the ad banner when shown and opens social and store links, most of them
 * read from the design settings.
 */
using UnityEngine;

public class CreditPage : AbstractMenuPage
{

	public override void Show ()
	{
		base.Show ();
		GameManager.Instance.projectSDK.HideBanner ();
	}

	public void HomeButton ()
	{
		ActionsController.Instance.SendPlayButtonSound ();
		// Goes back to the previous page, so it works from any page that opened it.
		UIManager.Instance.BackPage ();
	}

	public void OnFacebookBtn ()
	{
		ActionsController.Instance.SendPlayButtonSound ();
		Application.OpenURL (DesignData.Instance.Settings.facebookPage);
	}

	public void OnInstagramBtn ()
	{
		ActionsController.Instance.SendPlayButtonSound ();
		Application.OpenURL (DesignData.Instance.Settings.instagramPage);
	}

	public void OnCheckOutButton ()
	{
		ActionsController.Instance.SendPlayButtonSound ();
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=valviRix");
	}
}
