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

		private Camera mUICamera;

		void Awake()
		{
			instance = this;
		}

		public void SetUICamera(Camera cam)
		{
			mUICamera = cam;
		}
	}
}
