using System.Collections.Generic;
using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// Plays the UI sounds and recorded clips. There is no audio output here, so it keeps a
	/// record of what played.
	/// </summary>
	public class AudioManager : SingletonComponent<AudioManager>
	{
		public List<ClipType> PlayedSounds = new List<ClipType>();
		public AudioClip LastClip;
		public float LastPitch;

		public void PlaySound(ClipType clip)
		{
			PlayedSounds.Add(clip);
		}

		public void PlaySound(AudioClip clip, float pitch)
		{
			LastClip = clip;
			LastPitch = pitch;
		}
	}
}
