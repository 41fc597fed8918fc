/*
 * Tracks which player skin is in use, where a skin id is an index into the design data's
 * playersSkins list and -1 means the default skin from the general settings. SetPlayerSkin
 * resolves the id, broadcasts the change and saves it as the current character. Awake hooks the
 * settings-changed action so the saved character is applied again. The other methods derive the
 * locked premium skins, map store ids to skin ids, and unlock skins by purchase or for soft
 * currency.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinManager : MonoBehaviour 
{
    [HideInInspector]
    public PlayerSkin currentSkin;     //current skin that plays is using in every instant

    [HideInInspector]
    public int currentSkinId;

    private void Awake()
    {
        ActionsController.Instance.onChangeSettings += OnChangeSettings;
    }

    private void OnChangeSettings()
    {
        SetPlayerSkin(GameManager.Instance.userData.savedData.CurrentCharacter);
    }

    public int GetSkinIdByStoreId(string _storeId)
    {
        // Returns the index of the first skin whose storeId matches; with no match the result is
        // 0, the first skin.
        for(int i = 0; i < DesignData.Instance.PlayerSettings.playersSkins.Count; i++)
        {
            if (DesignData.Instance.PlayerSettings.playersSkins[i].storeId == _storeId)
                return i;
        }

        return 0;
    }
    /// <summary>
    ///  sets the current player skin and send event to update this on the player
    /// </summary>
    /// <param name="_skin"></param>
    public void SetPlayerSkin(int _skin)
    {
        // currentSkinId is updated even when the lookup fails, but the broadcast and save happen
        // only for a skin that exists.
        currentSkin = GetPlayerSkin(_skin);
        currentSkinId = _skin;
        if (currentSkin != null)
        {
            ActionsController.Instance.SendOnChangePlayerSkin(currentSkin);
            GameManager.Instance.userData.savedData.CurrentCharacter = _skin;
        }
    }

    public PlayerSkin GetPlayerSkin(int _skinId)
    {
        // -1 selects the default skin from the settings rather than an entry of the list.
        if(_skinId == -1)
        {
            return DesignData.Instance.Settings.playerSkin;
        }
        // Ids from 0 up to Count - 1 index the list; larger ids log an error and return null.
        if (DesignData.Instance.PlayerSettings.playersSkins.Count > _skinId)
        {
            return DesignData.Instance.PlayerSettings.playersSkins[_skinId];
        }
        else
        {
            Debug.LogError("[SkinManager] There is no player skin " + _skinId);
            return null;
        }

    }

    public List<int> GetLockedCharacters()
    {
        List<int> lockedChars = new List<int>();

        for (int i = 0; i < DesignData.Instance.PlayerSettings.playersSkins.Count; i++)
        {
            // A skin is locked only when it is premium and its index is not in the saved
            // characters, so free skins are never listed.
            if (!GameManager.Instance.userData.savedData.characters.Contains(i) && DesignData.Instance.PlayerSettings.playersSkins[i].isPremium)
            {
                lockedChars.Add(i);
            }
        }
        return lockedChars;
    }

    public void BuyCharacter(int _skinId)
    {
        UnlockCharacter(_skinId);
        // The price is taken after unlocking; with 50 coins and a price of 80 the balance becomes
        // -30, and the check below clamps it to 0.
        GameManager.Instance.userData.savedData.SoftCurrency -= GameManager.Instance.skinManager.GetPlayerSkin(_skinId).price;
        if(GameManager.Instance.userData.savedData.SoftCurrency <= 0)
        {
            GameManager.Instance.userData.savedData.SoftCurrency = 0;
        }
        
    }
    public void UnlockCharacter(int _skinId)
    {
        // The unlock action is broadcast before the saved data records the new character.
        ActionsController.Instance.SendOnUnlockChar();
        GameManager.Instance.userData.savedData.UnlockCharacter(_skinId);
        
    }
}
