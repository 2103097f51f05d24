using UnityEngine;
using System;

namespace DRANEVIK
{
	/// <summary>
	/// Receives the FingerGestures recognizers' events: a drag goes on to the scene object's
	/// OnDragged (Interaction), a swipe to swipeGestureEvent (Customising).
	/// </summary>
	public class GesturesController : MonoBehaviour
	{
		public static event Action<int, FingerGestures.SwipeDirection> swipeGestureEvent;

		// Drag recognizer message
		public void OnDrag(DragGesture gesture)
		{
			SendMessage("OnDragged", gesture, SendMessageOptions.DontRequireReceiver);
		}

		// Swipe recognizer message (one finger)
		public void OnSwipe(FingerGestures.SwipeDirection direction)
		{
			if (swipeGestureEvent != null)
			{
				swipeGestureEvent(1, direction);
			}
		}
	}
}
