/*
 * Environment choice; NONE is 0, so an unassigned field holds NONE.
 */
namespace DRANEVIK
{
	public enum ExternalEnvironment
	{
		NONE,
		DEV,
		QA,
		LIVE
	}
}
