/*
 * Billing enums for item kinds, purchase error reasons, purchase states and consumption state. All
 * are numbered implicitly from 0 in the order declared.
 */
namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType
    {
        InAppPurchase,
        Subscription
    }
    public enum PurchaseError
    {
        BillingUnavailable,
        DeveloperError,
        ItemUnavailable,
        GeneralError,
        UserCancelled,
        AppStoreUnavailable,
        PaymentNotAllowed,
        PaymentInvalid,
        InvalidProduct,
        ProductRequestFailed,
        RestoreFailed,
        ServiceUnavailable,
        AlreadyOwned,
        NotOwned
    }
    /// <summary>
    /// PurchaseState
    /// </summary>
    public enum PurchaseState
    {
        /// <summary>
        /// Purchased is 0, so a default-initialised PurchaseState reads as Purchased, not Unknown.
        /// </summary>
        Purchased,
        Canceled,
        Refunded,
        Purchasing,
        Failed,
        Restored,
        Deferred,
        FreeTrial,
        PaymentPending,
        Unknown
    }
    /// <summary>
    /// ConsumptionState
    /// </summary>
    public enum ConsumptionState
    {
        /// <summary>
        /// NoYetConsumed is 0 and is therefore the default ConsumptionState.
        /// </summary>
        NoYetConsumed,
        Consumed
    }
}
