/*
 * Popup layouts where each value equals its button count, 0 to 3.
 */
namespace DRANEVIK
{
	public enum PopUpStyle
	{
		NoButtons = 0,
		OneButton,
		TwoButtons,
		ThreeButtons
	}
}
