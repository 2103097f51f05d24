using UnityEngine;
using System;

namespace DRANEVIK
{
	/// <summary>
	/// The avatar's idle behaviour: it plays one animation state at a time (a wave, a pose, ...)
	/// and falls back to the default idle when the state's time is up. Listeners hear when a pose
	/// has ended.
	/// </summary>
	public class DranevikIdle : MonoBehaviour
	{
		public static event Action poseCompletedEvent;

		private IdleAnimState mState = IdleAnimState.Default;
		private float mStateTime;

		public void Play(IdleAnimState state, float seconds)
		{
			mState = state;
			mStateTime = seconds;
		}

		void Update()
		{
			if (mState == IdleAnimState.Default)
			{
				return;
			}

			mStateTime -= Time.deltaTime;
			if (mStateTime <= 0.0f)
			{
				IdleAnimState endedState = mState;
				mState = IdleAnimState.Default;

				if (endedState == IdleAnimState.Pose && poseCompletedEvent != null)
				{
					poseCompletedEvent();
				}
			}
		}
	}
}
