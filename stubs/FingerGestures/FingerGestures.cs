// Stand-in for FingerGestures (outside input library, not rebuilt): the finger list and swipe directions.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public enum SwipeDirection
	{
		Right = 1 << 0,
		Left = 1 << 1,
		Up = 1 << 2,
		Down = 1 << 3,
	}

	public interface IFingerList
	{
		int Count { get; }
	}

	class FingerList : IFingerList
	{
		public int Count
		{
			get { return HostTouchCount; }
		}
	}

	// Host-side: the number of fingers on the screen (none unless the host or a test sets it).
	public static int HostTouchCount;

	static readonly FingerList mTouches = new FingerList();

	public static IFingerList Touches
	{
		get { return mTouches; }
	}
}
