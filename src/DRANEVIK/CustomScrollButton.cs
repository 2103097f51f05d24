using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// A button in a scrolling list. Its release is reported to the guided tutorial.
	/// </summary>
	public class CustomScrollButton : MonoBehaviour
	{
		// Set by TutorialNotification while the tour runs; told of every release.
		public static CustomButtonCB ScrollButtonTutorialNotificationCB;

		private void OnPress(bool isPressed)
		{
			if (!isPressed && ScrollButtonTutorialNotificationCB != null)
			{
				ScrollButtonTutorialNotificationCB(gameObject, name);
			}
		}
	}
}
