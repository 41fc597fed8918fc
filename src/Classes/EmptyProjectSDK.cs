/*
 * Stands in for a real SDK behind IProjectSDK so the game runs with no ad, analytics or store
 * backend. Analytics, banners, interstitials and leaderboard posts do nothing. Ads always report
 * as initialized and a rewarded video as available, and the rewarded callback fires at once with
 * true. The cohort comes from a random pick in the design data's cohort settings. A purchase
 * completes immediately through the registered purchase delegate, so RegisterPurchaseDelegate must
 * run before Purchase for any purchase to take effect.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class EmptyProjectSDK : IProjectSDK
{
    /// <summary>
    /// Stays null until RegisterPurchaseDelegate is called; Purchase does nothing while it is null.
    /// </summary>
    private IPurchaseDelegate purchaseDelegate = null;
    public void GetCohortName(System.Action<string> _onRequestComplete)
    {
        // The cohort is chosen at random on each call, so two requests can return different
        // cohorts.
        _onRequestComplete?.Invoke(DesignData.Instance.CohortSettings.GetRandomCohort());
    }

    public void SendLoginEvent()
    {

    }


    public void SendCustomEvent(string _eventName, Dictionary<string, object> _params)
    {

    }

    public void SendStartGameEvent(int _level)
    {

    }

    public void SendEndGameEvent(int _level, int _score)
    {

    }

    public bool AdsInitialized()
    {
        return true;
    }

    public bool IsRewardedAvailable()
    {
        return true;
    }

    public void ShowRewardedVideo(System.Action<bool> _onComplete)
    {
        // Completes synchronously with success, so the caller's reward logic runs before
        // ShowRewardedVideo returns; the callback must not be null.
        _onComplete(true);
    }

    public void ShowInterstitial(System.Action _onAdHidden)
    {
        
    }

    public void ShowBanner()
    {
        
    }

    public void HideBanner()
    {
        
    }
    

    public void PostToLeaderboard(string _ldbId, int _score)
    {

    }

    public void ShowLeaderboards()
    {
        Debug.Log("[EmptyProjectSDK] Display leadeboards");
    }

    public void RegisterPurchaseDelegate(IPurchaseDelegate _delegate)
    {
        purchaseDelegate = _delegate;
    }

    public void Purchase(string _productId)
    {
        if(purchaseDelegate != null)
        {
            // Reports success for any product id at once, with no failure path; the delegate
            // receives the same id that was requested.
            purchaseDelegate.OnPurchaseComplete(_productId);
        }
    }

    public void RestorePurchases()
    {
        Debug.Log("[EmptyProjectSDK] Restore purchases");
    }

    public void InitializeAds()
    {

    }
}
