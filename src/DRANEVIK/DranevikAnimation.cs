using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// Drives the avatar's animations: the body animator (DranevikIdle) plays waves and poses, the
	/// face animator (FaceAnimCTRL) the face. The controllers are named per sex by AvatarManager.
	/// There is no animation data here, only the states and their timing.
	/// </summary>
	public class DranevikAnimation : MonoBehaviour
	{
		private const float WAVE_TIME = 2.0f;
		private const float POSE_TIME = 2.0f;
		private const int NUM_POSES = 5;

		private string mController;
		private string mFaceController;
		private int mPose = -1;
		private bool mListening;
		private bool mTalking;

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
			mController = controller;
		}

		public void SetFaceController(string controller)
		{
			mFaceController = controller;
		}

		public void Wave()
		{
			GetAnimator().Play(IdleAnimState.StartWave, WAVE_TIME);
		}

		/// <summary>
		/// Plays the poses in turn; DranevikIdle raises poseCompletedEvent when the pose ends.
		/// </summary>
		public void DoNextPose()
		{
			mPose = (mPose + 1) % NUM_POSES;
			VLog.log("DranevikAnimation - Pose {0} ({1})", mPose, mController);
			GetAnimator().Play(IdleAnimState.Pose, POSE_TIME);
		}

		public void ListenStart()
		{
			mListening = true;
		}

		public void ListenEnd()
		{
			mListening = false;
			mTalking = true;
		}

		/// <summary>
		/// Back to idle after speaking (or after a recording that was dropped).
		/// </summary>
		public void TalkEnd()
		{
			mListening = false;
			mTalking = false;
		}
	}
}
