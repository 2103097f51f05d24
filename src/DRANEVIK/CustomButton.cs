using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// A UI button driven by NGUI's OnPress/OnDragOut messages. CallBack runs on press down,
	/// PressReleasedCallBack on release; both get the button's object and its Data. Only one
	/// button can be held at a time (UIManager.currentlyPressedButton).
	/// </summary>
	public class CustomButton : MonoBehaviour
	{
		// The tutorial's hook: told of every button released.
		public static CustomButtonCB CustButtonTutorialNotificationCB = null;

		public CustomButtonCB CallBack;
		public CustomButtonCB PressReleasedCallBack;

		public bool IsEnabled = true;
		public string Data = string.Empty;

		private bool mReleaseOnDragOut = true;

		/// <summary>
		/// With false, the press stays alive when the finger drags off the button.
		/// </summary>
		public void SetReleaseOnDragOut(bool release)
		{
			mReleaseOnDragOut = release;
		}

		void OnPress(bool isPressed)
		{
			if (isPressed && IsEnabled && UIManager.currentlyPressedButton == null)
			{
				UIManager.currentlyPressedButton = gameObject;
				if (CallBack != null)
				{
					CallBack(gameObject, Data);
				}
			}
			else if (!isPressed && UIManager.currentlyPressedButton == gameObject)
			{
				UIManager.currentlyPressedButton = null;
				if (PressReleasedCallBack != null)
				{
					PressReleasedCallBack(gameObject, Data);
				}
				if (CustButtonTutorialNotificationCB != null)
				{
					CustButtonTutorialNotificationCB(gameObject, gameObject.name);
				}
			}
		}

		void OnDragOut()
		{
			// Dragging off cancels the press: the release that follows calls nothing.
			if (mReleaseOnDragOut && UIManager.currentlyPressedButton == gameObject)
			{
				UIManager.currentlyPressedButton = null;
			}
		}
	}
}
