using System;
using System.IO;
using System.Reflection;
using KiiCorp.Cloud.Storage;
using UnityEngine;
using Xunit;

// The stand-ins keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestApp
{
	// A clean engine, cloud, device, social and store, with a data folder of the test's own.
	public static string Reset()
	{
		string dir = Path.Combine(Path.GetTempPath(), "dranevik-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		AndroidDevice.Reset();
		FB.Reset();
		SIS.DBManager.Reset();
		Restart(dir);
		// An empty cloud from the new folder, reachable as the settings say.
		KiiServer.Reset();
		return dir;
	}

	// The app closed and started again on the same device: its data folder and the cloud (read back
	// from its file, reachable or not as it was) stay.
	public static void Restart(string dir)
	{
		EngineHost.Reset(dir);
		bool unreachable = KiiServer.Unreachable;
		KiiServer.Reset();
		KiiServer.Unreachable = unreachable;
		// The device folder is cached once per process: point it at this test's folder.
		typeof(OfflineSerialisedData).GetField("mRootDirectory", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// The game's static events and hooks outlive the scene objects of an earlier start.
		foreach (Type t in Array.FindAll(typeof(MessageReceiver).Assembly.GetTypes(), t => !t.ContainsGenericParameters))
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
			{
				if (!f.IsInitOnly && !f.IsLiteral && (typeof(Delegate).IsAssignableFrom(f.FieldType) || t == typeof(MessageReceiver)))
				{
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				}
			}
		}
		EngineHost.LevelLoader = Scenes.Load;
	}

	// A swipe sideways across most of the screen.
	public static void SwipeAway(string path)
	{
		GameObject card = GameObject.Find(path);
		card.SendMessage("OnPress", true);
		card.SendMessage("OnDrag", new Vector2(-700, 0));
		EngineHost.Frame();
		card.SendMessage("OnPress", false);
		EngineHost.Frames(5);
	}
}
