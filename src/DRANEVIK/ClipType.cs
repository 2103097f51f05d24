/*
 * Sound clip identifiers from ButtonPress at 0 to DranevikCrash at 12; MAX_CLIPS equals 13, their
 * count.
 */
namespace DRANEVIK
{
	public enum ClipType
	{
		ButtonPress = 0,
		ButtonSelectItem,
		ButtonSwipeItem,
		ButtonSelectSwoosh,
		DoorsOpen,
		DoorsInitiateClose,
		Done,
		MenuExpand,
		MenuClose,
		MenuSlideIn,
		MenuSlideOut,
		DranevikSlap,
		DranevikCrash,
		MAX_CLIPS
	}
}
