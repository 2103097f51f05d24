using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// Plays the UI sounds and recorded clips. There is no audio output here, so it keeps the
	/// last clip played.
	/// </summary>
	public class AudioManager : SingletonComponent<AudioManager>
	{
		public AudioClip LastClip;
		public float LastPitch;

		public void PlaySound(ClipType clip)
		{
		}

		public void PlaySound(AudioClip clip, float pitch)
		{
			LastClip = clip;
			LastPitch = pitch;
		}
	}
}
