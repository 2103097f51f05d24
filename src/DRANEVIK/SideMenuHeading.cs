using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// A heading in a side menu; the guided tutorial sets its hook (no heading is built here).
	/// </summary>
	public class SideMenuHeading : MonoBehaviour
	{
		// Set by TutorialNotification while the tour runs.
		public static sideMenuCB SideMenuHeadingTutorialNotificationCB;
	}
}
