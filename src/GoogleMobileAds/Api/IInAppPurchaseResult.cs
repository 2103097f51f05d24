namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the in-app purchase results.
    ///
    /// See the <see cref="https://developer.android.com/google/play/billing/billing_reference.html">
    /// Google Play billing API</see> for more information on this interface.
    ///
    /// Instances of this interface are passed through the IInAppPurchaseHandler's
    /// <see cref="IInAppPurchaseHandler.OnInAppPurchaseFinished"/> method when
    /// processing an in-app purchase.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Call this method to indicate the client has consumed the item, <see cref="ProductId"/>.
        /// This will indicate Google Play that the transaction is completed, a must.
        /// </summary>
        void FinishPurchase();

        /// <summary>
        /// This public property represents the unique identification number for the purchased item.
        /// </summary>
        /// <value>The sku as a <see cref="System.String"/>.</value>
        string ProductId { get; }
   }
}
