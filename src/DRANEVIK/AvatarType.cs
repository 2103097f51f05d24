/*
 * Local or remote avatar, with Total equal to 2.
 */
namespace DRANEVIK
{
	public enum AvatarType
	{
		Local,
		Remote,
		Total
	}
}
