/*
 * Binary asset kinds numbered 0 to 2, so Total equals 3.
 */
namespace DRANEVIK
{
	public enum BinaryAssetType
	{
		COMMERCE = 0,
		ASSET_DATA,
		BRAND,
		Total
	}
}
