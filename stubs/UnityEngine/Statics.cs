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
		// The stand-in's clock is the fixed frame clock, so runs are repeatable.
		public static float realtimeSinceStartup { get { return (float)sTime; } }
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
		internal static string sPersistentDataPath;

		// Setting DRANEVIK_DATA, else a folder in the temp folder (EngineHost.Reset may set it).
		public static string persistentDataPath
		{
			get
			{
				if (string.IsNullOrEmpty(sPersistentDataPath))
				{
					sPersistentDataPath = Environment.GetEnvironmentVariable("DRANEVIK_DATA") ?? Path.Combine(Path.GetTempPath(), "dranevik");
					Directory.CreateDirectory(sPersistentDataPath);
				}
				return sPersistentDataPath;
			}
		}
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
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

		public static void OpenURL(string url)
		{
			EngineHost.OpenedUrls.Add(url);
		}
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> sKeysUp = new HashSet<KeyCode>();
		internal static readonly Gyroscope sGyro = new Gyroscope();

		public static bool GetKeyUp(KeyCode key) { return sKeysUp.Contains(key); }
		public static Gyroscope gyro { get { return sGyro; } }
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
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }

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
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Data sData;
		static string sPath;

		internal static void Reset()
		{
			sData = null;
			sPath = null;
		}

		static Data Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (sData == null || sPath != path)
				{
					sPath = path;
					sData = File.Exists(path) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(path)) : new Data();
				}
				return sData;
			}
		}

		// A key holds one type: setting it removes the other kinds.
		static Data Remove(string key)
		{
			Data d = Values;
			d.Ints.Remove(key);
			d.Floats.Remove(key);
			d.Strings.Remove(key);
			return d;
		}

		public static void SetInt(string key, int value) { Remove(key).Ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key).Floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key).Strings[key] = value; Save(); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.Ints.TryGetValue(key, out int v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.Floats.TryGetValue(key, out float v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.Strings.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static bool HasKey(string key)
		{
			Data d = Values;
			return d.Ints.ContainsKey(key) || d.Floats.ContainsKey(key) || d.Strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Data d = Values;
			d.Ints.Clear();
			d.Floats.Clear();
			d.Strings.Clear();
			Save();
		}

		public static void Save()
		{
			Data d = Values;
			Directory.CreateDirectory(Path.GetDirectoryName(sPath));
			File.WriteAllText(sPath, JsonSerializer.Serialize(d));
		}
	}

	public static class SleepTimeout
	{
		public const int SystemSetting = -2;
	}

	public enum KeyCode
	{
		None = 0,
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
		LandscapeLeft = 3
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}
}
