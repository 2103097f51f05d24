/*
 * Idle animation states, None at 0 up to Pose at 11.
 */
namespace DRANEVIK
{
	public enum IdleAnimState
	{
		None,
		Default,
		Idle2,
		Idle3,
		Idle4,
		Idle5,
		ProfilePeer,
		BehindPopup,
		Mood,
		Customise,
		StartWave,
		Pose
	}
}
