// Stand-in for the Android device and the app's native plugin (device, not rebuilt): permissions,
// launch parameters, storage folders, gallery, image viewer and app launch.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Settings (read on Reset): DRANEVIK_DENIED_PERMISSIONS = comma list of CallNative.Permission
/// names that the user denies; DRANEVIK_LAUNCH = launch parameters "Name=value;Name=value".
/// Gallery refresh, image viewer and app launch are recorded, not performed.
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
			DeniedPermissions.Add(Enum.Parse<CallNative.Permission>(name));
		}

		string launch = Environment.GetEnvironmentVariable("DRANEVIK_LAUNCH") ?? "";
		foreach (string pair in launch.Split(';', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] nameValue = pair.Split('=', 2);
			LaunchParameters[nameValue[0]] = nameValue[1];
		}
	}

	// The user answers at once, to the "MessageReceiver" object as Android's UnitySendMessage does.
	public static void RequestPermission(CallNative.Permission permission)
	{
		string message = CallNative.HasPermission(permission) ? "PermissionRequestGranted" : "PermissionRequestDenied";
		GameObject.Find("MessageReceiver").SendMessage(message, ((int)permission).ToString());
	}

	// A folder under Application.persistentDataPath, created when missing.
	public static string Folder(string name)
	{
		string path = Path.Combine(Application.persistentDataPath, name);
		Directory.CreateDirectory(path);
		return path;
	}
}
