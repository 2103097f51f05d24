using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// Require Listener: This mode is to make sure if sendMessage is incorrectly used, the listener will get notified.
	/// Don't Require Listener: The original Messenger, allowing the announcer and listener not require each other's proper instance.
	/// </summary>
	public enum MessengerMode
	{
		/// <summary>
		/// DONT_REQUIRE_LISTENER is 0 and so the default mode.
		/// </summary>
		DONT_REQUIRE_LISTENER,
		REQUIRE_LISTENER
	}
}
