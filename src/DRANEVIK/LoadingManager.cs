using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// The loading progress (LoadingState, AllLoaded at the end).
	/// </summary>
	public class LoadingManager : SingletonComponent<LoadingManager>
	{
		public LoadingState State { get; set; }

		/// <summary>
		/// When true, the home scene skips its door-closing intro (an inspector setting, off).
		/// </summary>
		public bool SkipLoadingAnim;
	}
}
