/*
 * Startup loading stages, None 0, Start 1, through Avatar 16 to AllLoaded 17, each stage one above
 * the previous.
 */
namespace DRANEVIK
{
	public enum LoadingState
	{
		None,
		Start,
		Authenticating,
		AppVersionData,
		AssetConfigData,
		AssetDataAsset,
		AssetBundleDataAsset,
		CommerceAsset,
		CommerceBrandAsset,
		CommerceData,
		CommerceIAPManager,
		CommerceIcons,
		CommerceBrandData,
		CommerceBrandIcons,
		Profile,
		Settings,
		Avatar,
		AllLoaded
	}
}
