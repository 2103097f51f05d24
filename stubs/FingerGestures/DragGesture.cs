// Stand-in for FingerGestures (outside input library, not rebuilt): DragGesture, the event a drag recognizer sends.
using UnityEngine;

public class DragGesture
{
	// Movement since the last drag event, in screen pixels (the host or a test sets it).
	public Vector2 DeltaMove { get; set; }
}
