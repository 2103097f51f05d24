/*
 * Heel heights, None at 0 rising through Low and Medium to High at 3.
 */
namespace DRANEVIK
{
	public enum HeelsType
	{
		None,
		Low,
		Medium,
		High
	}
}
