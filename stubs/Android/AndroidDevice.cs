// Stand-in for the Android device and the app's native plugin (device, not rebuilt): permissions,
// launch parameters, storage folders, gallery, image viewer and app launch.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Settings (read on Reset): DRANEVIK_DENIED_PERMISSIONS = comma list of CallNative.Permission
/// names that the user denies; DRANEVIK_LAUNCH = launch parameters "Name=value;Name=value".
/// Folders live under Application.persistentDataPath. Gallery refresh, image viewer and app
/// launch are recorded, not performed.
/// </summary>
public static class AndroidDevice
{
	public static readonly HashSet<CallNative.Permission> DeniedPermissions = new HashSet<CallNative.Permission>();
	public static readonly Dictionary<string, string> LaunchParameters = new Dictionary<string, string>();
	public static readonly List<string> RefreshedGallery = new List<string>();
	public static readonly List<string> ViewedImages = new List<string>();
	public static readonly List<string> LaunchedApps = new List<string>();

	static AndroidDevice()
	{
		Reset();
	}

	public static void Reset()
	{
		DeniedPermissions.Clear();
		LaunchParameters.Clear();
		RefreshedGallery.Clear();
		ViewedImages.Clear();
		LaunchedApps.Clear();

		string denied = Environment.GetEnvironmentVariable("DRANEVIK_DENIED_PERMISSIONS") ?? "";
		foreach (string name in denied.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
		{
			DeniedPermissions.Add((CallNative.Permission)Enum.Parse(typeof(CallNative.Permission), name));
		}

		string launch = Environment.GetEnvironmentVariable("DRANEVIK_LAUNCH") ?? "";
		foreach (string pair in launch.Split(';', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			if (eq > 0)
			{
				LaunchParameters[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1);
			}
		}
	}

	public static bool HasPermission(CallNative.Permission permission)
	{
		return !DeniedPermissions.Contains(permission);
	}

	/// <summary>
	/// The user answers at once; the answer goes to the "MessageReceiver" object as Android's
	/// UnitySendMessage does.
	/// </summary>
	public static void RequestPermission(CallNative.Permission permission)
	{
		string message = HasPermission(permission) ? "PermissionRequestGranted" : "PermissionRequestDenied";
		GameObject receiver = GameObject.Find("MessageReceiver");
		if (receiver == null)
		{
			Debug.LogWarning("AndroidDevice: no MessageReceiver for " + message);
			return;
		}
		receiver.SendMessage(message, ((int)permission).ToString());
	}

	public static string GetApplicationParameter(string name)
	{
		string value;
		return LaunchParameters.TryGetValue(name, out value) ? value : null;
	}

	public static string GetExternalStorageDir()
	{
		return Folder("sdcard");
	}

	public static string GetFilesDir()
	{
		return Folder("files");
	}

	public static string GetPicturesDir()
	{
		return Folder(Path.Combine("sdcard", "Pictures"));
	}

	private static string Folder(string name)
	{
		string path = Path.Combine(Application.persistentDataPath, name);
		Directory.CreateDirectory(path);
		return path;
	}

	public static void LaunchApp(string packageName)
	{
		LaunchedApps.Add(packageName);
	}

	public static void RefreshGallery(string path)
	{
		RefreshedGallery.Add(path);
	}

	public static void ViewImage(string uri)
	{
		ViewedImages.Add(uri);
	}
}
