namespace Velvovik.Storekit.api
{
    /// <summary>
    /// Unknown is 0, so an unset reason reads as Unknown. LoginError, the last value, is 8.
    /// </summary>
    public enum StorekitFailureReason
    {
        /// <summary>
        /// Unknown, see debug_message
        /// </summary>
        Unknown,

        /// <summary>
        /// Purchasing is not available on the device
        /// </summary>
        PurchasingUnavailable,

        /// <summary>
        /// Purchase was not possible because there is another purchase in progress
        /// </summary>
        ExistingPurchasePending,

        /// <summary>
        /// Purchase was not possible because the product is not available for sale
        /// </summary>
        ProductUnavailable,

        /// <summary>
        /// Invalid transaction signature
        /// </summary>
        SignatureInvalid,

        /// <summary>
        /// No purchase performed, user cancel
        /// </summary>
        UserCancelled,

        /// <summary>
        /// The user's credit card has been declined
        /// </summary>
        PaymentDeclined,

        /// <summary>
        /// Network error (e.g. on restored purchases or receipt validation)
        /// </summary>
        NetworkError,

        /// <summary>
        /// Error while constructing login process.
        /// (!!) Don't present this with [getUserFriendlyMessage], instead ask user to check network and try to login again.
        /// </summary>
        LoginError
    }
}
