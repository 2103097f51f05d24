using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// The device camera feed that the background can show. Nothing in this app starts it, so it
	/// reports inactive.
	/// </summary>
	public class CameraManager : MonoBehaviour
	{
		private WebCamTexture mCamTexture;

		public bool IsActive
		{
			get
			{
				return mCamTexture != null && mCamTexture.isPlaying;
			}
		}

		public int GetVideoRotationAngle()
		{
			return mCamTexture != null ? mCamTexture.videoRotationAngle : 0;
		}
	}
}
