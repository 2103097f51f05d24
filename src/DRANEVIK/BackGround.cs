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
		/// Keeps the shown background, so that RestoreBG can put it back when editing is left
		/// without saving.
		/// </summary>
		public void CacheBG()
		{
			mCachedTexture = bgTexture.mainTexture;
		}

		public void RestoreBG()
		{
			bgTexture.mainTexture = mCachedTexture;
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
