/*
 * One store tile for a player skin. InitStoreChar stores the skin id, icon and owning page, then
 * UpdateStatus shows exactly one of the locked, unlocked or active overlays. Tapping the tile
 * equips an owned skin and notifies the parent page. For an unowned skin it opens the buy popup if
 * the skin is premium, and otherwise shows the progress of the matching achievement.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreChar : MonoBehaviour
{
    public int skinId { get; private set; }

    [SerializeField]
    private Image charIcon;
    [SerializeField]
    private GameObject lockedContainer;
    [SerializeField]
    private GameObject unlockedContainer;
    [SerializeField]
    private GameObject activeContainer;

    private CharacterSelectPage charParent;

    public void InitStoreChar(int _skinId, Sprite _charSprite, bool _isUnlocked, CharacterSelectPage _charParent)
    {
        charParent = _charParent;
        skinId = _skinId;
        charIcon.sprite = _charSprite;
        lockedContainer.SetActive(!_isUnlocked);
        unlockedContainer.SetActive(_isUnlocked);
        UpdateStatus(_isUnlocked);
    }

    public void OnCharButton()
    {
        // A skin counts as owned when its id is in the saved character list. Premium skins return
        // early, so the achievement lookup runs only for non-premium locked skins.
        if (GameManager.Instance.userData.savedData.characters.Contains(skinId) == false)
        {
            PlayerSkin skin = GameManager.Instance.skinManager.GetPlayerSkin(skinId);
            if (skin.isPremium)
            {
                UIManager.Instance.buyCharInfoPopup.OpenPopup(skinId, skin.price);
                return;
            }
            AchievementData achData = GameManager.Instance.achManager.GetAchievementData(skinId);
            int achProgress = GameManager.Instance.achManager.CurrentAchievementProgress(skinId);

            UIManager.Instance.OpenInformationPopup(achData.popupUnlockInfo, achProgress + " / " + achData.achievementTarget, "Ok", null);
        }
        else
        {
            GameManager.Instance.skinManager.SetPlayerSkin(skinId);
            charParent.OnCharChanged(this);
        }
    }

    public void UpdateStatus(bool _isUnlocked)
    {
        // The equipped skin takes precedence over the lock state: while it is active, both lock
        // overlays are hidden whatever _isUnlocked says.
        bool isActive = GameManager.Instance.skinManager.currentSkin.id == skinId;
        if (isActive)
        {
            lockedContainer.SetActive(false);
            unlockedContainer.SetActive(false);
        }
        else
        {
            lockedContainer.SetActive(!_isUnlocked);
            unlockedContainer.SetActive(_isUnlocked);
        }
        activeContainer.SetActive(isActive);
    }
}
