// Stand-in for FingerGestures (outside input library, not rebuilt): ScreenRaycaster, the cameras gestures are tested against.
using UnityEngine;

public class ScreenRaycaster : MonoBehaviour
{
	public Camera[] Cameras = new Camera[1];
}
