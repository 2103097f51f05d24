/*
 * Four update kinds, All at 0, then Tex, Orientation and Colour.
 */
namespace DRANEVIK
{	
	public enum AvatarUpdateType
	{
		All,
		Tex,
		Orientation,
		Colour
	}
}
