// The customisation scene (state eCustomise): the avatar editor object with its gestures, its
// screens and bars set from the layouts in src/Resources (Customisation.json); the background
// is the one kept across scenes.
using UnityEngine;
using DRANEVIK;

public static partial class Scenes
{
	public static void BuildCustomisation()
	{
		BuildBackGround();
		Object.Instantiate(Resources.Load("Customisation")).name = "Customisation";
	}
}
