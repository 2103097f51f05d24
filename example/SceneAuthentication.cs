// The authentication scene: the Authenticating scene object, plus the avatar object ("Dranevik")
// and the gem rewards handler that the profile load needs and that live on in the later scenes.
using UnityEngine;
using DRANEVIK;

public static partial class Scenes
{
	public static void BuildAuthentication()
	{
		if (Dranevik.Instance == null)
		{
			GameObject dranevik = Object.Instantiate(Resources.Load("Dranevik")) as GameObject;
			dranevik.name = "Dranevik";
		}
		if (SingletonComponent<GemRewardsHandler>.Instance == null)
		{
			Object.DontDestroyOnLoad(new GameObject("GemRewardsHandler", typeof(GemRewardsHandler)));
		}
		new GameObject("Authenticating", typeof(Authenticating));
	}
}
