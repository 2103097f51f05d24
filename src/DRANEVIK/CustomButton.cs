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
		// The tutorial's hook: told of a release the tour's highlight allows.
		public static CustomButtonCB CustButtonTutorialNotificationCB = null;

		public CustomButtonCB CallBack;
		public CustomButtonCB PressReleasedCallBack;

		public bool IsEnabled = true;
		public string Data = string.Empty;
		// With false, the tour neither greys this button out nor hears of its release.
		public bool InTour = true;

		private bool mReleaseOnDragOut = true;
		// False while the tour's highlight names another button.
		private bool mTourEnabled = true;

		void OnEnable()
		{
			TutorialNotification.GreyOutButtonCB += GreyOut;
		}

		void OnDisable()
		{
			TutorialNotification.GreyOutButtonCB -= GreyOut;
			GreyOut("white");
		}

		// The tour's highlight: "white" allows every button, "white_<name>" only the named one.
		static bool TourAllows(string highlight, string buttonName)
		{
			return highlight == null || highlight == "white" || highlight == "white_" + buttonName;
		}

		// TutorialNotification.GreyOutButtonCB: a button the highlight leaves out is greyed out and
		// takes no press.
		void GreyOut(string buttonName)
		{
			bool allowed = !InTour || TourAllows(buttonName, name);
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null && allowed != mTourEnabled)
			{
				float f = allowed ? 2f : 0.5f;
				Color c = widget.color;
				widget.color = new Color(c.r * f, c.g * f, c.b * f, c.a);
			}
			mTourEnabled = allowed;
		}

		/// <summary>
		/// With false, the press stays alive when the finger drags off the button.
		/// </summary>
		public void SetReleaseOnDragOut(bool release)
		{
			mReleaseOnDragOut = release;
		}

		void OnPress(bool isPressed)
		{
			if (isPressed && IsEnabled && mTourEnabled && UIManager.currentlyPressedButton == null)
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
				// The tour hears of the hit first, while its card is still up (the button may hide it).
				if (CustButtonTutorialNotificationCB != null && InTour && TourAllows(TutorialNotification.instance.tutorialHightlightedButton, name))
				{
					CustButtonTutorialNotificationCB(gameObject, gameObject.name);
				}
				if (PressReleasedCallBack != null)
				{
					PressReleasedCallBack(gameObject, Data);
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
