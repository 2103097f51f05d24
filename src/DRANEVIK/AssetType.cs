/*
 * Asset categories where Total equals 3, the number of categories before it.
 */
namespace DRANEVIK
{
	public enum AssetType
	{
		Avatar = 0,
		Icon,
		Binary,
		Total
	}
}
