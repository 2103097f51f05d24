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

		private Texture mCachedTexture;

		/// <summary>
		/// Keeps the shown background so that it can be put back after editing.
		/// </summary>
		public void CacheBG()
		{
			mCachedTexture = bgTexture.mainTexture;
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
