// Stand-in for GoogleMobileAds (ad service, not rebuilt): AdSize, the size of a banner.
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}
}
