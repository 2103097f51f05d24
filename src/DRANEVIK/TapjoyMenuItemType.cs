/*
 * Two menu item kinds, Video at 0 and Offers at 1.
 */
namespace DRANEVIK
{
	public enum TapjoyMenuItemType
	{
        Video,
        Offers
	}
}
