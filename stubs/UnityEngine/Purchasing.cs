// Stand-in for UnityEngine.Purchasing (Unity IAP; not here): the types src names, plain. Nothing here can buy.
namespace UnityEngine.Purchasing
{
    public class Product { }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
}
