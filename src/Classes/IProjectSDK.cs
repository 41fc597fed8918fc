/*
 * Declares the calls the game makes on its platform SDK, covering cohort lookup, analytics events,
 * ads, leaderboards and in-app purchases. Apart from the ad checks that return bools, answers come
 * back through callback parameters, and purchase outcomes come through the IPurchaseDelegate given
 * to RegisterPurchaseDelegate.
 */
using System.Collections.Generic;

/// <summary>
/// The platform SDK the game talks to: cohort, analytics, ads, leaderboards and store.
/// </summary>
public interface IProjectSDK
{
    void GetCohortName(System.Action<string> _onRequestComplete);

    void SendLoginEvent();
    void SendCustomEvent(string _eventName, Dictionary<string, object> _params);
    void SendStartGameEvent(int _level);
    void SendEndGameEvent(int _level, int _score);

    bool AdsInitialized();
    bool IsRewardedAvailable();
    void ShowRewardedVideo(System.Action<bool> _onComplete);
    void ShowInterstitial(System.Action _onAdHidden);
    void ShowBanner();
    void HideBanner();
    void InitializeAds();

    void PostToLeaderboard(string _ldbId, int _score);
    void ShowLeaderboards();

    void RegisterPurchaseDelegate(IPurchaseDelegate _delegate);
    void Purchase(string _productId);
    void RestorePurchases();
}
