/*
 * Twenty-three help topics, ShownSex at 0 to ShownVideoRecord at 22; values differ from matching
 * eCustomiseSequences entries, for example Sex is 2 there.
 */
namespace DRANEVIK
{
	public enum HelpTopics
	{
		ShownSex = 0,
		ShownChin,
		ShownHair,
		ShownSkin,
		ShownFacialHair,
		ShownNose,
		ShownEyes,
		ShownEyebrows,
		ShownMouth,
		ShownEars,
		ShownGlasses,
		ShownBody,
		ShownScene,
		ShownEyeShadow,
		ShownRandomise,
		ShownWardrobe,
		ShownInteraction,
		ShownMessaging,
		ShownFreckles,
		ShownBackground,
		ShownInitial,
		ShownVideo,
		ShownVideoRecord
	}
}
