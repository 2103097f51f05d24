// Stand-in for GoogleMobileAds (ad service, not rebuilt): BannerView, a banner ad. There is no ad network: it shows nothing.
namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public void LoadAd(AdRequest request)
		{
		}

		public void Show()
		{
		}

		public void Hide()
		{
		}
	}
}
