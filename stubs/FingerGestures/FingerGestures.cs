// Stand-in for FingerGestures (outside input library, not rebuilt): the finger list and swipe directions.
public static class FingerGestures
{
	public enum SwipeDirection
	{
		Right = 1 << 0,
		Left = 1 << 1,
		Up = 1 << 2,
		Down = 1 << 3,
	}

	public class FingerList
	{
		public int Count
		{
			get { return HostTouchCount; }
		}
	}

	// Host-side: the number of fingers on the screen (none unless the host or a test sets it).
	public static int HostTouchCount;

	public static readonly FingerList Touches = new FingerList();
}
