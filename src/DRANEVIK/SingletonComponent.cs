using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// Base of the app's single-instance components. Instance is set when the component wakes
	/// and is null before that (no auto-create), so callers can poll it until the object exists.
	/// A subclass that needs its own Awake overrides this one and calls base.Awake().
	/// </summary>
	public class SingletonComponent<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T mInstance;

		public static T Instance
		{
			get { return mInstance; }
		}

		protected virtual void Awake()
		{
			// Only a real T takes the slot.
			T me = this as T;
			if (me != null)
			{
				mInstance = me;
			}
		}
	}
}
