using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// Moves the mouth through its frames while the avatar speaks. It sits beside FaceAnimCTRL,
	/// which reads the mouth frame from Mouth_Anim_CTRL's local x (-0.01 per frame).
	/// </summary>
	public class DranevikMouthAnimator : MonoBehaviour
	{
		public enum MouthAnimation
		{
			eHappy
		}

		private const float FRAME_TIME = 0.1f;
		private static readonly int[] HAPPY_FRAMES = { 1, 2, 3, 2 };

		private FaceAnimCTRL mFace;
		private float mTimeLeft;
		private float mPitch;
		private float mFrameTimer;
		private int mFrame;

		/// <summary>
		/// Speaks a clip recorded for seconds and played at pitch, so the mouth moves for
		/// seconds / pitch, its frames pitch times as fast. Not Unity's Start message: it takes
		/// arguments and is called directly.
		/// </summary>
		public void Start(float seconds, float pitch, MouthAnimation animation)
		{
			mFace = GetComponent<FaceAnimCTRL>();
			mPitch = pitch;
			mTimeLeft = seconds / pitch;
			mFrameTimer = 0.0f;
			mFrame = 0;
			SetMouthFrame(HAPPY_FRAMES[0]);
		}

		void Update()
		{
			if (mTimeLeft <= 0.0f)
			{
				return;
			}

			mTimeLeft -= Time.deltaTime;
			if (mTimeLeft <= 0.0f)
			{
				// Mouth closed
				SetMouthFrame(0);
				return;
			}

			mFrameTimer += Time.deltaTime * mPitch;
			if (mFrameTimer >= FRAME_TIME)
			{
				mFrameTimer -= FRAME_TIME;
				mFrame = (mFrame + 1) % HAPPY_FRAMES.Length;
				SetMouthFrame(HAPPY_FRAMES[mFrame]);
			}
		}

		private void SetMouthFrame(int frame)
		{
			// Half a frame more, so FaceAnimCTRL's truncation lands on the frame.
			Vector3 pos = mFace.Mouth_Anim_CTRL.localPosition;
			pos.x = (frame + 0.5f) * -0.01f;
			mFace.Mouth_Anim_CTRL.localPosition = pos;
		}
	}
}
