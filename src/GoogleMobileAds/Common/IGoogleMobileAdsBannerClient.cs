/*
 * Internal contract for a banner back end: create a view from an ad unit id, AdSize and
 * AdPosition, load an AdRequest into it, then show, hide or destroy it.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    internal interface IGoogleMobileAdsBannerClient
    {
        #region Banner AdListener callback methods

        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        #endregion

        #region Banner methods

        void LoadAd(AdRequest request);

        void ShowBannerView();

        void HideBannerView();

        void DestroyBannerView();

        #endregion
    }
}
