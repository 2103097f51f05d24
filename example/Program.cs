// The host: plays Unity's part for the app. It builds the first scene, builds each scene that
// SceneManager loads, runs frames and takes the user's input as lines on standard input.
using System;
using System.IO;
using KiiCorp.Cloud.Storage;
using UnityEngine;

static class Program
{
	static int Main()
	{
		EngineHost.Reset(Environment.GetEnvironmentVariable("DRANEVIK_DATA") ?? Path.Combine(Path.GetTempPath(), "dranevik"));
		EngineHost.LevelLoader = Scenes.Load;
		// The app's data that is set up on the server, not by the app: the daily gift's size.
		KiiBucket giftInfo = Kii.Bucket("VME_Gem_Gift_Info_DEV");
		giftInfo.Query(null, (found, e) =>
		{
			if (e == null && found.Count == 0)
			{
				KiiObject info = giftInfo.NewKiiObject();
				info["DefaultReward"] = 10;
				info.Save((obj, e2) => { });
			}
		});
		Scenes.BuildFirst();
		EngineHost.Frames(10);
		Console.WriteLine("commands: tap|press|release OBJECT | drag OBJECT DX [DY] | send OBJECT MESSAGE [ARG] | back | frames N | screen | quit");
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
			switch (words[0])
			{
				case "tap":
				case "press":
				case "release":
				case "drag":
					if (!target) { Console.WriteLine("no object " + words[1]); break; }
					if (words[0] != "release")
					{
						target.SendMessage("OnPress", true);
						EngineHost.Frame();
					}
					if (words[0] == "drag")
					{
						// NGUI's drag message: the finger moved by DX, DY while pressed.
						target.SendMessage("OnDrag", new Vector2(float.Parse(words[2]), words.Length > 3 ? float.Parse(words[3]) : 0));
						EngineHost.Frame();
					}
					if (words[0] != "press")
					{
						target.SendMessage("OnPress", false);
					}
					EngineHost.Frames(10);
					break;
				case "send":
					if (!target) { Console.WriteLine("no object " + words[1]); break; }
					target.SendMessage(words[2], words.Length > 3 ? words[3] : null);
					EngineHost.Frames(10);
					break;
				case "back":
					// The Android back key, released in the next frame.
					Input.HostKeyUp = KeyCode.Escape;
					EngineHost.Frames(10);
					break;
				case "frames":
					EngineHost.Frames(int.Parse(words[1]));
					break;
				case "screen":
					Console.WriteLine(UIScreen.Print());
					break;
				case "quit":
					return 0;
				default:
					Console.WriteLine("unknown command " + words[0]);
					break;
			}
		}
		return 0;
	}
}
