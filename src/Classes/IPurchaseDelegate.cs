using UnityEngine.Purchasing;

/// <summary>
/// What the store answers to a purchase (IAPController).
/// </summary>
public interface IPurchaseDelegate
{
    void OnPurchaseComplete(string _productId);
    void OnPurchaseFailure(string _productId, PurchaseFailureReason _reason);
}
