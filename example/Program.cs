// The host: plays Unity's part for the app. It builds the first scene, builds each scene that
// SceneManager loads, runs frames and takes the user's input as lines on standard input.
using System;
using System.IO;
using DRANEVIK;
using KiiCorp.Cloud.Storage;
using UnityEngine;

public static class Program
{
	static int Main()
	{
		EngineHost.Reset(Environment.GetEnvironmentVariable("DRANEVIK_DATA") ?? Path.Combine(Path.GetTempPath(), "dranevik"));
		EngineHost.LevelLoader = Scenes.Load;
		Scenes.BuildFirst();
		EngineHost.Frames(10);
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
		Console.WriteLine("commands: tap|press|release OBJECT | drag OBJECT DX [DY] | send OBJECT MESSAGE [ARG] | grant PERMISSION | back | frames N | screen | quit");
		return Run(Console.In);
	}

	// The user's input, a command a line, until quit or the end of the input.
	public static int Run(TextReader input)
	{
		string line;
		while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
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
					// A finger is on the screen from press to release. NGUI presses and drags a widget
					// (OnDrag with the moved pixels); FingerGestures' drag recognizer hands its
					// DragGesture to its receiver.
					bool gestures = target.GetComponent<GesturesController>() != null;
					if (words[0] != "release")
					{
						FingerGestures.HostTouchCount = 1;
						if (!gestures) { target.SendMessage("OnPress", true); }
						EngineHost.Frame();
					}
					if (words[0] == "drag")
					{
						Vector2 delta = new Vector2(float.Parse(words[2]), words.Length > 3 ? float.Parse(words[3]) : 0);
						target.SendMessage("OnDrag", gestures ? (object)new DragGesture { DeltaMove = delta } : delta);
						EngineHost.Frame();
					}
					if (words[0] != "press")
					{
						FingerGestures.HostTouchCount = 0;
						if (!gestures) { target.SendMessage("OnPress", false); }
					}
					EngineHost.Frames(10);
					break;
				case "send":
					if (!target) { Console.WriteLine("no object " + words[1]); break; }
					target.SendMessage(words[2], words.Length > 3 ? words[3] : null);
					EngineHost.Frames(10);
					break;
				case "grant":
					// The user allows the permission in the device's settings.
					AndroidDevice.DeniedPermissions.Remove(Enum.Parse<CallNative.Permission>(words[1]));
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
