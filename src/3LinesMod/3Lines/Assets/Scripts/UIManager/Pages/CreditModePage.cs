/*
 * Credits page shown after a mode's last normal level. Showing it advances the saved unlocked
 * count for the current level's player type and world, extreme or normal according to the current
 * level's flag, and hides the banner. Its buttons open external links, and the cross-promotion
 * link is chosen by platform.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditModePage : AbstractMenuPage
{
	public string crossPromotionLinkAndroid = "market://details?id=com.norsatra.basket";
	public string crossPromotionLinkIos = "https://itunes.apple.com/app/id0000000000";
	public override void Show ()
	{
		base.Show ();
		var data = GameManager.Instance.userData.savedData.GetOrCreateModInfo
		(GameManager.Instance.levelController.currentLevel.playerType,
		GameManager.Instance.levelController.currentLevel.world);
		// This increment moves the unlocked count past levels.Count, so the mode card then reports
		// completion; it runs on every Show.
		if (GameManager.Instance.levelController.currentLevel.isExtreme)
		{
			data.CurrentExtremeUnlockedLevel++;
		}
		else
		{
			data.CurrentUnlockedLevel++;
		}
		GameManager.Instance.projectSDK.HideBanner ();
	}

	public void HomeButton ()
	{
		ActionsController.Instance.SendPlayButtonSound ();
		UIManager.Instance.ChangePage ((int)MenuPages.MainPage);
	}
	public void OnFacebookBtn ()
	{
		ActionsController.Instance.SendPlayButtonSound ();
		Application.OpenURL ("fb://page/000000000000000");
	}

	public void OnInstagramBtn ()
	{
		ActionsController.Instance.SendPlayButtonSound ();
		Application.OpenURL ("instagram://user?username=prisara");
	}

	public void OnCheckOutButton ()
	{
		ActionsController.Instance.SendPlayButtonSound ();
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=valviRix");
	}

	public void OnCrossPromotionClick ()
	{
		ActionsController.Instance.SendOnButtonEvent ("CreditModePage-CrossPromotionLink");
		// iPhone players get the iOS link; every other platform, the editor included, gets the
		// Android link.
		Application.OpenURL (Application.platform == RuntimePlatform.IPhonePlayer ? crossPromotionLinkIos : crossPromotionLinkAndroid);
	}
}
