namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Defines the <see
    /// cref="https://developer.android.com/google/play/billing/billing_reference.html">
    /// Google Play billing API</see> interface to present the results
    /// of an in-app purchase.
    ///
    /// An implementation of IInAppPurchaseHandler must be passed to a <see
    /// cref="BannerView"/> or <see cref="InterstitialAd"/> via its constructor in order to handle
    /// in-app purchase ads.
    /// </summary>
    public interface IInAppPurchaseHandler
    {
        /// <summary>
        /// Called when `IsValidPurchase` successfully validates an in-app purchase intent.
        /// This should be implemented to wrap the in-app purchase result.
        /// </summary>
        /// <param name="result">
        /// The result of executing an in-app purchase.
        /// </param>
        void OnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary>
        /// Starts the purchase request and validates whether an in-app purchase intent should start
        /// the Google Play's billing service for a payment. This returns a true value if the user
        /// can make payments, and the BillingListener actually started the payment service.
        /// </summary>
        /// <returns><c>true</c> if the purchase request was processed.</returns>
        /// <param name="sku">The product identifier or item to purchase.</param>
        bool IsValidPurchase(string sku);

        /// <summary>
        /// This public property returns the configured API public key.
        /// </summary>
        /// <value>The android public key as a Base64 <see cref="System.String"/>.</value>
        string AndroidPublicKey { get; }
   }
}
