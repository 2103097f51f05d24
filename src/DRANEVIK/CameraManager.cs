using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// The device camera feed that the background can show. Nothing in this app starts it, so it
	/// reports inactive.
	/// </summary>
	public class CameraManager : MonoBehaviour
	{
		public bool IsActive
		{
			get { return false; }
		}

		public int GetVideoRotationAngle()
		{
			return 0;
		}
	}
}
