// Stand-in for UnityEngine (engine, not rebuilt): Time, Screen, Application, Input, Debug, PlayerPrefs, SystemInfo and enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		internal static double sTime;
		internal static int sFrameCount;

		public static float time { get { return (float)sTime; } }
		public static float deltaTime { get { return EngineHost.FrameStep; } }
		public static int frameCount { get { return sFrameCount; } }
	}

	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static bool fullScreen = true;
	}

	public static class Application
	{
		// Set by EngineHost.Reset.
		public static string persistentDataPath { get; internal set; }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate = 30;

		// Scene change: performed at the end of the frame by the host (EngineHost.LevelLoader).
		public static void LoadLevel(string name)
		{
			Engine.sPendingLevel = name;
		}

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
		}
	}

	public static class Input
	{
		public static readonly Gyroscope gyro = new Gyroscope();

		// The key the host released this frame (the Android back key), cleared at the frame's end.
		public static KeyCode? HostKeyUp;

		public static bool GetKeyUp(KeyCode key) { return HostKeyUp == key; }
	}

	public static class SystemInfo
	{
		public static bool supportsGyroscope { get { return true; } }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }

		// Unity's log goes to the device log; here it is standard error, so standard output stays the host's.
		static void Write(string level, object message)
		{
			Console.Error.WriteLine(level + (message ?? "Null"));
		}
	}

	// Kept in PlayerPrefs.json under Application.persistentDataPath; every change is written at once.
	public static class PlayerPrefs
	{
		sealed class Data
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Data sData;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Data Values
		{
			get
			{
				if (sData == null)
				{
					sData = File.Exists(FilePath) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(FilePath)) : new Data();
				}
				return sData;
			}
		}

		internal static void Reset()
		{
			sData = null;
		}

		public static void SetInt(string key, int value) { Values.Ints[key] = value; Save(); }
		public static void SetString(string key, string value) { Values.Strings[key] = value; Save(); }

		public static int GetInt(string key)
		{
			return Values.Ints.TryGetValue(key, out int v) ? v : 0;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.Strings.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}

	public static class SleepTimeout
	{
		public const int SystemSetting = -2;
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
		LandscapeLeft = 3,
		LandscapeRight = 4
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}

	public enum TextureWrapMode
	{
		Clamp = 1
	}
}
