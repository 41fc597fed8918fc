/*
 * Routes ad requests to the project SDK held by GameManager, and applies the saved RemoveAds flag
 * so banners and interstitials are skipped for players who have it. Init must be called once after
 * construction; it hooks the end-of-game action so ad setup is retried when the SDK reports ads as
 * not initialized. Rewarded videos go straight to the SDK when one is available. Otherwise they go
 * through SilentPingService, which leads to a loading popup or a no-internet popup, and a cancel
 * or a missing connection hands false to the caller.
 */
using UnityEngine;

public class AdsController
{
    public AdsController()
    {


    }

    /// <summary>
    /// The handler is added with +=, so calling Init more than once makes OnEndGame run that many
    /// times per game.
    /// </summary>
    public void Init()
    {
        ActionsController.Instance.onGamePlayed += OnEndGame;
    }

    private void OnEndGame()
    {
        // Retries ad setup after each played game while the SDK still reports ads uninitialized;
        // no fallback callback is passed for SilentPingService's second argument.
        if(!GameManager.Instance.projectSDK.AdsInitialized())
        {
            GameManager.Instance.SilentPingService(GameManager.Instance.projectSDK.InitializeAds, null);
        }
    }

    public void HideBanner()
    {
        GameManager.Instance.projectSDK.HideBanner();
    }

    public void ShowBanner()
    {
        // Hiding in the else branch, rather than doing nothing, also removes a banner already on
        // screen once RemoveAds is set.
        if (!GameManager.Instance.userData.savedData.RemoveAds)
        {
            GameManager.Instance.projectSDK.ShowBanner();
        }
        else
        {
            GameManager.Instance.projectSDK.HideBanner();
        }
    }

    public void ShowInterstitial(System.Action _onAdHidden)
    {
        if (GameManager.Instance.userData.savedData.RemoveAds)
        {
            // RemoveAds players get the callback at once, so the caller's flow goes on as if the
            // ad had closed.
            _onAdHidden?.Invoke();
            return;
        }

        GameManager.Instance.projectSDK.ShowInterstitial(_onAdHidden); //show the interstitial
    }

    //Show the rewarded video

    public void DisplayRewarded(System.Action<bool> _complete)
    {
        if (GameManager.Instance.projectSDK.IsRewardedAvailable())
        {
            GameManager.Instance.projectSDK.ShowRewardedVideo(_complete);
        }
        else
        {
            GameManager.Instance.SilentPingService(()=>
            {
                // Ok asks the SDK for the video again and Cancel reports false; _complete is
                // invoked without a null check, so callers must pass a non-null callback.
                UIManager.Instance.OpenFetchPopup("Loading video", "Loading rewarding video", "Ok", "Cancel", () =>
                {
                    
                    GameManager.Instance.projectSDK.ShowRewardedVideo(_complete);
                    
                },
                () =>
                {
                    _complete.Invoke(false);
                });
            }, () =>
            {
                //if there are not ads available and we dont have internet do this
                DisplayNoInternetPopup(_complete);
            });
        }

    }


   
    private void DisplayNoInternetPopup(System.Action<bool> _onOk)
    {
        // False is handed to the callback only after the player dismisses the popup, so the caller
        // waits for that tap.
        UIManager.Instance.OpenInformationPopup("Oops!", "No internet connection", "Ok", () =>
        {
            _onOk(false);
        });
    }
}
