using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// Base of each scene's main component. It registers with the SessionManager when enabled
	/// and is told of the app's state changes.
	/// </summary>
	public class Scene : MonoBehaviour
	{
		// OnEnable, because the scenes declare their own Awake and Start.
		protected void OnEnable()
		{
			if (Manager.Instance)
			{
				Manager.Instance.sessionMan.RegisterScene(this);
			}
		}

		/// <summary>
		/// The state prevState is left while this scene stays.
		/// </summary>
		public virtual void OnLeaveState(AppState prevState)
		{
		}

		/// <summary>
		/// The app has entered newState with this scene.
		/// </summary>
		public virtual void OnStateChange(AppState prevState, AppState newState)
		{
		}
	}
}
