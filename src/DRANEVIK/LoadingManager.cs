using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// The loading progress (LoadingState, AllLoaded at the end).
	/// </summary>
	public class LoadingManager : SingletonComponent<LoadingManager>
	{
		[SerializeField]
		private bool mSkipLoadingAnim = false;

		private LoadingState mState = LoadingState.None;

		public LoadingState State
		{
			get { return mState; }
			set { mState = value; }
		}

		/// <summary>
		/// When true, the home scene skips its door-closing intro.
		/// </summary>
		public bool SkipLoadingAnim
		{
			get { return mSkipLoadingAnim; }
		}
	}
}
