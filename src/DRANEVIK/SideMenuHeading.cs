using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// A heading in a side menu. Its release is reported to the guided tutorial.
	/// </summary>
	public class SideMenuHeading : MonoBehaviour
	{
		// Set by TutorialNotification while the tour runs; told of every release.
		public static sideMenuCB SideMenuHeadingTutorialNotificationCB;

		private void OnPress(bool isPressed)
		{
			if (!isPressed && SideMenuHeadingTutorialNotificationCB != null)
			{
				SideMenuHeadingTutorialNotificationCB(gameObject, name);
			}
		}
	}
}
