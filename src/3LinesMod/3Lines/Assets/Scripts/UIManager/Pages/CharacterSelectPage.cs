/*
 * Character selection page that rebuilds its grid of skin tiles each time a tab is chosen. The
 * standard tab shows skin 0, then one tile per achievement's unlock character, in achievement
 * order; the premium tab shows every skin flagged premium. Tiles are made from a prefab under one
 * container and marked owned from the saved character list, and the tile matching the active skin
 * becomes currentChar. Tiles call OnCharChanged, which refreshes both the previous and the new
 * selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectPage : AbstractMenuPage
{
	[SerializeField]
	private Image standardCharButton;
	[SerializeField]
	private Image premiumCharButton;
	[SerializeField]
	private GameObject standarCharContainer;
	[SerializeField]
	private ScrollRect scroll;
	[SerializeField]
	private StoreChar storeCharPrefab;

	[SerializeField]
	private Color selectedColor;
	[SerializeField]
	private Color unselectedColor;

	[SerializeField]
	private Text coins;

	private StoreChar currentChar;

	/// <summary>
	/// Every tile made for the current tab, kept so Clear can destroy them before the next build.
	/// </summary>
	private List<StoreChar> charList = new List<StoreChar> ();

	public override void Show ()
	{
		base.Show ();
		GameManager.Instance.adsController.ShowBanner ();

		coins.text =
		GameManager.Instance.userData.savedData.SoftCurrency.ToString ();
		// Showing the page always opens the standard tab.
		OnStandardButton ();
		base.Show ();

		// Opening the page clears the unplayed-skin flag.
		GameManager.Instance.userData.savedData.HasUnplayedSkin = false;
	}

	private void CreateStoreSkins (bool isPremium)
	{
		// Destroys the previous tab's tiles first, so switching tabs never stacks two lists.
		Clear ();

		if (isPremium)
		{
			foreach (PlayerSkin _skin in DesignData.Instance.PlayerSettings.playersSkins.FindAll (_s => _s.isPremium))
			{
				StoreChar _premiumChar = Instantiate (storeCharPrefab);
				_premiumChar.InitStoreChar (_skin.id, _skin.playerTexture, GameManager.Instance.userData.savedData.characters.Contains (_skin.id), this);
				_premiumChar.transform.SetParent (standarCharContainer.transform, false);
				if (GameManager.Instance.skinManager.currentSkinId == _skin.id)
				{
					currentChar = _premiumChar;
				}
				charList.Add (_premiumChar);
			}
			// The premium tab ends here and skips the default and achievement tiles.
			return;
		}

		var _defChar = Instantiate (storeCharPrefab);
		// Skin 0 is the default and is always passed as owned.
		_defChar.InitStoreChar (0, DesignData.Instance.PlayerSettings.playersSkins[0].playerTexture, true, this);
		_defChar.transform.SetParent (standarCharContainer.transform, false);
		if (GameManager.Instance.skinManager.currentSkinId == 0)
		{
			currentChar = _defChar;
		}
		charList.Add (_defChar);

		List<Achievement> _achievs = GameManager.Instance.achManager.GetAllAchievementsInOrder ();

		foreach (Achievement _achiev in _achievs)
		{
			// Achievements that point past the skin list are logged and skipped instead of
			// indexing out of range; with 12 skins, an unlockCharacterId of 12 is skipped.
			if (_achiev.data.unlockCharacterId >= DesignData.Instance.PlayerSettings.playersSkins.Count)
			{
				Debug.LogError ("[ChatracterSelectPage] The player id for achievement " + _achiev.data.achievementId + " doesn't exist!");
				continue;
			}

			StoreChar _playerCharacter = Instantiate (storeCharPrefab);

			var _skin = DesignData.Instance.PlayerSettings.playersSkins[_achiev.data.unlockCharacterId];

			bool _purchased = GameManager.Instance.userData.savedData.characters.Contains (_achiev.data.unlockCharacterId);

			_playerCharacter.InitStoreChar (_achiev.data.unlockCharacterId, _skin.playerTexture, _purchased, this);

			_playerCharacter.transform.SetParent (standarCharContainer.transform, false);
			if (GameManager.Instance.skinManager.currentSkinId == _achiev.data.unlockCharacterId)
			{
				currentChar = _playerCharacter;
			}
			charList.Add (_playerCharacter);
		}
	}

	public void OnCharChanged (StoreChar _char)
	{
		if (currentChar != null)
		{
			// The old tile is refreshed with its ownership before currentChar moves; when it is
			// null, as after Clear, this step is skipped.
			currentChar.UpdateStatus (GameManager.Instance.userData.savedData.characters.Contains (currentChar.skinId));
		}
		currentChar = _char;
		currentChar.UpdateStatus (GameManager.Instance.userData.savedData.characters.Contains (currentChar.skinId));
	}

	public void OnSpinButton ()
	{
		UIManager.Instance.ChangePage ((int)MenuPages.WinAPrizePage);
	}

	public void OnStandardButton ()
	{
		standardCharButton.color = selectedColor;
		premiumCharButton.color = unselectedColor;
		CreateStoreSkins (false);
	}

	public void OnPremiumButton ()
	{
		standardCharButton.color = unselectedColor;
		premiumCharButton.color = selectedColor;
		coins.text = GameManager.Instance.userData.savedData.SoftCurrency.ToString ();
		CreateStoreSkins (true);
	}

	private void Clear ()
	{
		for (int i = 0; i < charList.Count; i++)
		{
			Destroy (charList[i].gameObject);
		}

		charList.Clear ();
		// Reset because the tile it pointed to has just been destroyed.
		currentChar = null;
	}

	public void UnlockAllChars ()
	{
		// Unlocks every skin index through the skin manager, including the default and premium
		// ones.
		for (int i = 0; i < DesignData.Instance.PlayerSettings.playersSkins.Count; i++)
		{
			GameManager.Instance.skinManager.UnlockCharacter (i);
		}
	}
	public void OnHomePage ()
	{
		// Clears the list of newly unlocked achievements when leaving for home.
		GameManager.Instance.achManager.ClearUnlockedAchievements ();
		ActionsController.Instance.SendPlayButtonSound ();
		UIManager.Instance.ChangePage ((int)MenuPages.MainPage);
	}
	public void OnRestoreButton ()
	{
		GameManager.Instance.projectSDK.RestorePurchases ();
	}
}
