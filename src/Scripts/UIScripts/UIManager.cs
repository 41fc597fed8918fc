/*
 * Scene singleton that owns the menu pages and popups and gives other code one place to switch
 * pages, open or close popups, toggle the fire vignette and flash the camera. ChangePage hides the
 * current page and shows the new one from the hide callback, recording the previous page index for
 * BackPage. The rate and notification popups open after a 1.5 s coroutine delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Page numbers for callers of ChangePage, which uses the number directly as the menuPages
    /// index.
    /// </summary>
    public static class Pages { public const int Main = 0, CharacterSelect = 5, EndlessGameOver = 6, WinEndless = 15; }

    [Header("Dev Parameters")]
    public List<AbstractMenuPage> menuPages;

    [HideInInspector]
    public AbstractMenuPage currentPage;

    [HideInInspector]
    public MenuPopup currentPopup;

    [HideInInspector]
    public int lastPageIndex;

    [HideInInspector]
    public int currentPageIndex;

    //Popup
    public ReviewPopup reviewPopup;
    [SerializeField]
    private InformationPopup informationPopup;
    [SerializeField]
    private ConfirmationPopup confPopup;
    [SerializeField]
    private UnlockLevelPopup unlockLevelPopup;
    [SerializeField]
    private SettingsPopup soundPopup;
    [SerializeField]
    private InvitePopup invitePopup;
    [SerializeField]
    private NotificationPopup notificationPopup;

    [SerializeField]
    public LevelSelectorPage levelSelector;

    [SerializeField]
    public BuyCharInfoPopup buyCharInfoPopup;

    [SerializeField]
    public NextStarPopup nextStarPopup;

    [SerializeField]
    public UnlockBallPopup unlockBallPopup;

    [SerializeField]
    private CameraFlash cameraFlash;

    [SerializeField]
    private FetchPopup fetchPopup;

    [SerializeField]
    public PrivacyPopup privacyPopup;

    [SerializeField]
    public PlayMainEndlessPopup playMainEndlessPopup;

    [SerializeField]
    private GameObject onFireVigniete;

    public LoadingScreen loadingPopup;

    private void Awake()
    {
        // The first instance wins; a later duplicate destroys its whole GameObject, other
        // components included.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void ActivateFireVigniete(bool active)
    {
        // Also switched off by the fever mode when it ends or the player dies.
        onFireVigniete.SetActive(active);
    }

    public void OpenUnlockBallPopup(AchievementData _data, MenuPopup.OnOk _ok, MenuPopup.OnCancel _onCancel)
    {
        unlockBallPopup.OpenPopup("NEW ARROW UNLOCKED", _data.popupUnlockInfo, _data.unlockCharacterId, "USE", "OK", _ok, _onCancel);
    }

    public void ChangePage(int _page)
    {
        // While the current page is animating, page changes are dropped rather than queued.
        if(currentPage != null && currentPage.inAnimation)
        {
            return;
        }

        MenuPages _menuPage = (MenuPages)_page;

        // Leaving the win page records the main page, so Back does not return to it.
        if(currentPageIndex != (int)MenuPages.WinPage)
        {
            lastPageIndex = currentPageIndex;
        }
        else
        {
            lastPageIndex = (int)MenuPages.MainPage;
        }

        // The new page is shown only after the old one finishes hiding; currentPage and
        // currentPageIndex change inside that callback.
        if(currentPage != null && currentPage != menuPages[(int)_menuPage])
        {
            currentPage.Hide(delegate 
                {
                    currentPage = menuPages[(int)_menuPage];
                    currentPageIndex = _page;
                    currentPage.Show();
                });
        }
        else
        {
            // No current page, or the same page again: show immediately.
            currentPage = menuPages[(int)_menuPage];
            currentPage.Show();
            currentPageIndex = _page;
        }
    }

    public void BackPage()
    {
        // Set before ChangePage so that lastPageIndex records the main page rather than the page
        // being left.
        currentPageIndex = (int)MenuPages.MainPage;

        // Back never returns to the win-a-prize page; it goes to the main page instead.
        if(lastPageIndex == (int)MenuPages.WinAPrizePage)
        {
            lastPageIndex = (int)MenuPages.MainPage;
        }

        ChangePage(lastPageIndex);
    }

    public void StartInformationPopupAnimation()
    {
        informationPopup.StartWaitAnim();
    }

    public void StartConfirmationPopupAnimation()
    {
        confPopup.StartWaitAnim();
    }

    public void CloseConfirmationPopup()
    {
        confPopup.ClosePopup();
    }

    public void CloseInformationPopup()
    {
        informationPopup.ClosePopup();
    }

    public void ChangeInformationButtonText(string _okText, string _infoText)
    {
        informationPopup.ChangeText(_okText, _infoText);
    }

    public void OpenInformationPopup(string _title, string _info, string _okText, MenuPopup.OnOk _onOk = null)
    {
        informationPopup.OpenPopup(_title, _info, _okText, _onOk);
    }

    public void OpenConfirmationPopup(string _title, string _info, string _okText, string _cancelText, MenuPopup.OnOk _onOk, MenuPopup.OnCancel _onCancel)
    {
        confPopup.OpenPopup(_title, _info, _okText, _cancelText, _onOk, _onCancel);
    }

    public void OpenUnlockLevelPopup(MenuPopup.OnOk _onOk)
    {
        unlockLevelPopup.OpenPopup(_onOk);
    }

    public void OpenSoundPopup()
    {
        soundPopup.OpenPopup();
    }

    public void OpenRatePopup()
    {
        // The coroutine is started by name, so the string must match OpenRatePopupDel; it waits
        // 1.5 s before opening.
        StartCoroutine("OpenRatePopupDel");
    }

    public void OpenInvitePopup()
    {
        invitePopup.Open();
    }

    public void OpenNotificationPopup()
    {
        StartCoroutine("OpenNotificationPopupDel");
    }

    public void OpenFetchPopup(string _title, string _info, string _okText, string _cancelText, Action _onOk, Action _onCancel)
    {
        fetchPopup.OpenPopup(_title, _info, _okText, _cancelText, _onOk, _onCancel);
    }

    public void CloseFetchPopup()
    {
        fetchPopup.ClosePopup();
    }

    public void Flash(float _duration, Color _color)
    {
        // Does nothing when no flash component is assigned.
        if (cameraFlash != null)
            cameraFlash.Flash(_duration, _color);
    }

    public void CloseCurrentPopup()
    {
        // Closes whichever popup was last stored in currentPopup, if any.
        if (currentPopup != null)
        {
            currentPopup.Close();
        }
    }

    IEnumerator OpenNotificationPopupDel()
    {
        yield return new WaitForSeconds(1.5f);
        notificationPopup.Enter();
    }

    IEnumerator OpenRatePopupDel()
    {
        yield return new WaitForSeconds(1.5f);
        
        reviewPopup.OpenPopup();
    }
}
