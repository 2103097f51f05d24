// The home scene (state eHome): the Interaction scene object with its gestures and the profile
// buttons (src/Resources/Interaction.json); the background behind the avatar is kept across scenes.
using UnityEngine;
using DRANEVIK;

public static partial class Scenes
{
	public static void BuildInteraction()
	{
		BuildBackGround();
		Object.Instantiate(Resources.Load("Interaction")).name = "Interaction";
	}

	// The background and the UI camera holder, made once and kept across scene loads.
	public static void BuildBackGround()
	{
		if (BackGround.Instance == null)
		{
			Object background = Object.Instantiate(Resources.Load("BackGround"));
			background.name = "BackGround";
			Object.DontDestroyOnLoad(background);
		}
	}
}
