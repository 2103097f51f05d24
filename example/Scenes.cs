// The scenes that SceneManager loads, built as Unity would from the scene files: one Build<Name>
// method each, in the files beside this one.
public static partial class Scenes
{
	public static void Load(string name)
	{
		switch (name)
		{
			case "First": BuildFirst(); break;
			case "Authentication": BuildAuthentication(); break;
			case "Interaction": BuildInteraction(); break;
			case "Customisation": BuildCustomisation(); break;
			case "Wallpaper": BuildWallpaper(); break;
			default: UnityEngine.Debug.LogError("No scene " + name); break;
		}
	}
}
