using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// Drives the avatar's animations: the body animator (DranevikIdle) plays waves and poses, the
	/// face animator (FaceAnimCTRL) the face. There is no animation data here, only the states and
	/// their timing, so the controllers and the listen/talk calls change nothing.
	/// </summary>
	public class DranevikAnimation : MonoBehaviour
	{
		private const float WAVE_TIME = 2.0f;
		private const float POSE_TIME = 2.0f;

		public DranevikIdle GetAnimator()
		{
			return GetComponent<DranevikIdle>();
		}

		public FaceAnimCTRL GetFaceAnimator()
		{
			return GetComponentInChildren<FaceAnimCTRL>();
		}

		public void SetController(string controller)
		{
		}

		public void SetFaceController(string controller)
		{
		}

		public void Wave()
		{
			GetAnimator().Play(IdleAnimState.StartWave, WAVE_TIME);
		}

		/// <summary>
		/// Plays a pose; DranevikIdle raises poseCompletedEvent when the pose ends.
		/// </summary>
		public void DoNextPose()
		{
			GetAnimator().Play(IdleAnimState.Pose, POSE_TIME);
		}

		public void ListenStart()
		{
		}

		public void ListenEnd()
		{
		}

		public void TalkEnd()
		{
		}
	}
}
