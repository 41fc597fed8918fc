// Stand-in for the platform SDK behind IProjectSDK (ads, store, analytics, leaderboards): no platform here.
// The store answers "not paid" unless a test's own call set the product paid; a rewarded video is watched, ending on
// the next frame; an interstitial closes at once; analytics events are recorded and logged.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class PlatformSDK : IProjectSDK
{
    public readonly List<KeyValuePair<string, Dictionary<string, object>>> events = new List<KeyValuePair<string, Dictionary<string, object>>>();
    public bool rewardedAvailable = true;
    public bool bannerShown;

    private IPurchaseDelegate purchaseDelegate;
    private readonly HashSet<string> paidProducts = new HashSet<string>();

    /// <summary>Tests only: the store will answer this product paid.</summary>
    public void SetPaid(string _productId)
    {
        paidProducts.Add(_productId);
    }

    public void GetCohortName(Action<string> _onRequestComplete)
    {
        _onRequestComplete?.Invoke(DesignData.Instance.CohortSettings.GetRandomCohort());
    }

    public void SendLoginEvent()
    {
        SendCustomEvent("Login", new Dictionary<string, object>());
    }

    public void SendCustomEvent(string _eventName, Dictionary<string, object> _params)
    {
        events.Add(new KeyValuePair<string, Dictionary<string, object>>(_eventName, _params));
        List<string> _pairs = new List<string>();
        foreach (KeyValuePair<string, object> _param in _params)
            _pairs.Add(_param.Key + "=" + _param.Value);
        Debug.Log("[SDK] Event " + _eventName + " " + string.Join(", ", _pairs));
    }

    public void SendStartGameEvent(int _level)
    {
        SendCustomEvent("StartGame", new Dictionary<string, object> { { "Level", _level } });
    }

    public void SendEndGameEvent(int _level, int _score)
    {
        SendCustomEvent("EndGame", new Dictionary<string, object> { { "Level", _level }, { "Score", _score } });
    }

    public bool AdsInitialized()
    {
        return true;
    }

    public bool IsRewardedAvailable()
    {
        return rewardedAvailable;
    }

    /// <summary>The video plays while the game goes on; it ends, watched, on the next frame.</summary>
    public void ShowRewardedVideo(Action<bool> _onComplete)
    {
        GameManager.Instance.StartCoroutine(PlayVideo(_onComplete));
    }

    private IEnumerator PlayVideo(Action<bool> _onComplete)
    {
        yield return null;
        Debug.Log("[SDK] Rewarded video watched");
        _onComplete(true);
    }

    public void ShowInterstitial(Action _onAdHidden)
    {
        Debug.Log("[SDK] Interstitial shown and closed");
        _onAdHidden?.Invoke();
    }

    public void ShowBanner()
    {
        bannerShown = true;
        Debug.Log("[SDK] Banner shown");
    }

    public void HideBanner()
    {
        bannerShown = false;
        Debug.Log("[SDK] Banner hidden");
    }

    public void PostToLeaderboard(string _ldbId, int _score)
    {
        Debug.Log("[SDK] Leaderboard " + _ldbId + ": " + _score);
    }

    public void ShowLeaderboards()
    {
        Debug.Log("[SDK] Leaderboards shown");
    }

    public void RegisterPurchaseDelegate(IPurchaseDelegate _delegate)
    {
        purchaseDelegate = _delegate;
    }

    public void Purchase(string _productId)
    {
        Debug.Log("[SDK] Purchase " + _productId + (paidProducts.Contains(_productId) ? ": paid" : ": not paid"));
        if (paidProducts.Contains(_productId))
            purchaseDelegate?.OnPurchaseComplete(_productId);
        else
            purchaseDelegate?.OnPurchaseFailure(_productId, PurchaseFailureReason.PaymentDeclined);
    }

    public void RestorePurchases()
    {
        Debug.Log("[SDK] Restore purchases: nothing paid to restore");
    }

    public void InitializeAds()
    {
        Debug.Log("[SDK] Ads initialized");
    }
}
