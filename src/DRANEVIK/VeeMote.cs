/*
 * Message gestures; none is 0 and the default, then Slap, Flowers and BlowKiss.
 */
namespace DRANEVIK
{
	public enum VeeMote
	{
		none,
		Slap,
		Flowers,
		BlowKiss
	}
}
