using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// A button in a scrolling list; the guided tutorial sets its hook (no such list is built here).
	/// </summary>
	public class CustomScrollButton : MonoBehaviour
	{
		// Set by TutorialNotification while the tour runs.
		public static CustomButtonCB ScrollButtonTutorialNotificationCB;
	}
}
