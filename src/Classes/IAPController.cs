/*
 * Drives in-app purchases as the purchase delegate the project SDK reports back to. Each Purchase
 * method chains a product-specific unlock step after the caller's success callback, files both
 * callbacks in a pending entry keyed by product id, and only then asks the SDK to buy.
 * OnPurchaseComplete and OnPurchaseFailure look the product up in that queue, run the matching
 * callback and remove the entry. Because the entry is added before the SDK call, a synchronous SDK
 * can complete the purchase within the Purchase call itself.
 */
using System.Collections.Generic;
using System;
using Facebook.Unity;
using UnityEngine.Purchasing;

public class IAPController : IPurchaseDelegate
{
    /// <summary>
    /// Holds at most one pending request per product id; Dictionary.Add throws if the same product
    /// is requested again before its earlier request completes or fails.
    /// </summary>
    private Dictionary<string, IapPurchasePending> purchaseQueue = new Dictionary<string, IapPurchasePending>();


    //Delegates
    public void OnInitializeFailure(InitializationFailureReason _reason)
    {
        UnityEngine.Debug.Log("[IAPController] The store cannot be initialized: " + _reason);
    }

    public void OnInitializeSuccess()
    {
        UnityEngine.Debug.Log("[IAPController] Store Initialized Successfully!");
    }



    #region Use Cases
    /// <summary>
    /// Request a purchase/unlocking of a character from the Store
    /// </summary>
    /// <param name="_charId"> the ID for the product to unlock (must exist in store </param>
    /// <param name="_onComplete"> function to execute in success</param>
    /// <param name="_onFail"> function to execute in case of failure</param>
    public void PurchaseCharacter(string _charId, Action<string> _onComplete, Action _onFail)
    {
        // Delegate combination runs the caller's callback first and OnCharacterPurchased after it;
        // a null _onComplete leaves just OnCharacterPurchased.
        _onComplete += OnCharacterPurchased;
        purchaseQueue.Add(_charId, new IapPurchasePending(_charId, _onComplete, _onFail));

        GameManager.Instance.projectSDK.Purchase(_charId);
    }

    private void OnCharacterPurchased(string _productId)
    {
        // Buying a premium character also sets RemoveAds, so ads stop along with the skin unlock.
        GameManager.Instance.userData.savedData.RemoveAds = true;
        // The store id is mapped back to a skin index; an id matching no skin falls back to index
        // 0.
        GameManager.Instance.skinManager.UnlockCharacter(GameManager.Instance.skinManager.GetSkinIdByStoreId(_productId));
        (UIManager.Instance.currentPage as CharacterSelectPage).OnPremiumButton();
        // Closes the pending popup shown during the purchase before achievements are checked.
        UIManager.Instance.CloseCurrentPopup(); //this is the pending popup window
        GameManager.Instance.achManager.GetUnlockedAchievements(null);
    }



    /// <summary>
    /// Request a purchase/unlocking of the No-ADS product from the stores
    /// </summary>
    /// <param name="_onComplete"></param>
    /// <param name="_onFail"></param>
    public void PurchaseNoAds(Action<string> _onComplete, Action _onFail)
    {
        // Same chaining as characters: the caller's callback runs first, then the ad removal.
        _onComplete += OnNoAdsPurchased;
        purchaseQueue.Add(DesignData.Instance.Settings.removeAdsId, new IapPurchasePending(DesignData.Instance.Settings.removeAdsId, _onComplete, _onFail));

        GameManager.Instance.projectSDK.Purchase(DesignData.Instance.Settings.removeAdsId);
    }

    private void OnNoAdsPurchased(string _productId)
    {
        GameManager.Instance.userData.savedData.RemoveAds = true;
        (UIManager.Instance.currentPage as MainPage).OnNoAdsPurchased();
        ActionsController.Instance.SendOnRemoveAdsPurchased();
    }

    public void PurchaseUnlockLevels(Action<string>  _onComplete, Action _onFail)
    {
        _onComplete += OnUnlockLevelsPurchased;
        purchaseQueue.Add(DesignData.Instance.Settings.unlockAllLevelsId, new IapPurchasePending(DesignData.Instance.Settings.unlockAllLevelsId, _onComplete, _onFail));

        GameManager.Instance.projectSDK.Purchase(DesignData.Instance.Settings.unlockAllLevelsId);
    }

    private void OnUnlockLevelsPurchased(string _productId)
    {
        GameManager.Instance.userData.savedData.UnlockAllLevels();
    }

    #endregion

    public void OnPurchaseComplete(string _productId)
    {
        if (purchaseQueue.ContainsKey(_productId))
        {
            if(purchaseQueue[_productId].onComplete != null)
            {
                // The stored callback already includes the product-specific unlock step chained in
                // by the Purchase method.
                purchaseQueue[_productId].onComplete(_productId);
            }
            // Removing the entry afterwards allows the same product to be requested again.
            purchaseQueue.Remove(_productId);

            UnityEngine.Debug.Log("[IAPController] Purchase completed: " + _productId);
        }
        else
        {
            // A completion for a product that was never queued only logs, so nothing is unlocked
            // for it.
            UnityEngine.Debug.LogError("[IAPController] Purchase completed but there is no callback for it, product: " + _productId);
        }
    }

    public void OnPurchaseFailure(string _productId, PurchaseFailureReason _reason)
    {
        // The pending popup is closed even when the product is not in the queue.
        UIManager.Instance.CloseCurrentPopup(); //this is the pending popup window
        if (purchaseQueue.ContainsKey(_productId))
        {
            if (purchaseQueue[_productId].onFail != null)
            {
                purchaseQueue[_productId].onFail();
               
            }
            purchaseQueue.Remove(_productId);
        }

        UnityEngine.Debug.LogError("[IAPController] The product " + _productId + " cannot be purchased: " + _reason);
    }
}

/// <summary>
/// Pairs a product id with the success and failure callbacks waiting for it while a purchase is in
/// flight.
/// </summary>
public class IapPurchasePending
{
    public string productId;
    public Action<string> onComplete;
    public Action onFail;

    public IapPurchasePending(string _productId, Action<string> _onComplete, Action _onFail)
    {
        productId = _productId;
        onComplete = _onComplete;
        onFail = _onFail;
    }
}
