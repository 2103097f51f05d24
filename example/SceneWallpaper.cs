// The live wallpaper scene: its scene object, the exporter, and the slot list
// (WallpaperSelectionDisplay) with its inspector fields.
using UnityEngine;
using DRANEVIK;

public static partial class Scenes
{
	public static void BuildWallpaper()
	{
		new GameObject("Wallpaper", typeof(LiveWallpaperExporter));

		GameObject root = new GameObject("WallpaperSelection", typeof(UIPanel));
		WallpaperSelectionDisplay display = root.AddComponent<WallpaperSelectionDisplay>();
		display.entryPrefab = Resources.Load("WallpaperEntry") as GameObject;
		display.rootAnchor = WallpaperChild(root, "ListTop").transform;
		display.listContainer = WallpaperChild(root, "List").AddComponent<UISprite>();
		display.exitButton = WallpaperButton(root, "ExitButton");
		display.cancelButton = WallpaperButton(root, "CancelButton");
		display.lwpButton = WallpaperButton(root, "LWPButton");

		// The menu that opens this screen calls Init (that caller is not in the sources).
		display.Init();
	}

	static GameObject WallpaperChild(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static CustomButton WallpaperButton(GameObject parent, string name)
	{
		GameObject go = WallpaperChild(parent, name);
		go.AddComponent<UISprite>().spriteName = name;
		CustomButton button = go.AddComponent<CustomButton>();
		// Out of the tour, as the entries are.
		button.InTour = false;
		return button;
	}
}
