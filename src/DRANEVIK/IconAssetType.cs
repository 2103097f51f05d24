/*
 * Icon asset kinds IAP 0, IGC 1, BRAND 2, and Total 3.
 */
namespace DRANEVIK
{
	public enum IconAssetType
	{
		IAP = 0,
		IGC,
		BRAND,
		Total
	}
}
