using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// Holds the camera that the UI is seen through. One object kept across scene loads (the home
	/// scene creates it).
	/// </summary>
	public class CameraController : MonoBehaviour
	{
		public static CameraController instance;

		void Awake()
		{
			instance = this;
		}

		// Nothing here renders through the UI camera, so it is not kept.
		public void SetUICamera(Camera cam)
		{
		}
	}
}
