using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// The scene background behind the avatar: a UITexture seen by the background camera. One
	/// object kept across scene loads (the home scene creates it).
	/// </summary>
	public class BackGround : SingletonComponent<BackGround>
	{
		[SerializeField]
		private UITexture bgTexture;

		[SerializeField]
		private Camera bgCamera;

		/// <summary>
		/// Keeps the shown background for after editing; the background here is always blank, so
		/// there is nothing to keep.
		/// </summary>
		public void CacheBG()
		{
		}

		public UITexture GetUITexture()
		{
			return bgTexture;
		}

		public Camera GetCamera
		{
			get
			{
				return bgCamera;
			}
		}
	}
}
