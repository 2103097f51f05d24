/*
 * Analytics event identifiers, nineteen values from APP_LAUNCH at 0 to LOGGED_OUT at 18, with
 * APP_LAUNCH as the default.
 */
namespace DRANEVIK
{
	public enum DRANEVIKTapjoyEvent
	{
		APP_LAUNCH,
		APP_CLOSE,
		MAIN_MENU,
		LEVEL_OPEN,
		STORE_OPEN,
		VBUX_PURCHASE,
		ABANDON_IN_APP_PURCHASE,
		PAUSE,
		SIGN_UP_COMPLETE,
		SIGN_UP_SKIPPED,
		TUTORIAL_COMPLETE,
		TUTORIAL_SKIPPED,
		USER_OUT_OF_CURRENCY,
		LOADING_START,
		LOADING_END,
		INSUFFICIENT_CURRENCY_TO_PURCHASE,
		VIRTUAL_PURCHASE,
		LOGGED_IN,
		LOGGED_OUT
	}
}
