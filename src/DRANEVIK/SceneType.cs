/*
 * Scene identifiers, None at 0 then First through Wallpaper at 10.
 */
namespace DRANEVIK
{
	public enum SceneType
	{
		None,
		First,
		Authentication,
		Communication,
		Configuration,
		Creation,
		Customisation,
		Interaction,
		Stickers,
		Video,
		Wallpaper
	}
}
