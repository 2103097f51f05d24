using System.Collections.Generic;

/// <summary>
/// The bridge to the app's Android plugin. Permission answers come back asynchronously as
/// native messages to MessageReceiver (PermissionRequestGranted/Denied with the numeric id).
/// </summary>
public static class CallNative
{
	// Four permissions; the upper-case Android names and Microphone are aliases.
	public enum Permission
	{
		WriteStorage = 0,
		Cam = 1,
		RecordAudio = 2,
		Tel = 3,
		WRITE_EXTERNAL_STORAGE = WriteStorage,
		CAMERA = Cam,
		RECORD_AUDIO = RecordAudio,
		Microphone = RecordAudio,
		READ_PHONE_STATE = Tel
	}

	public static bool HasPermission(Permission permission)
	{
		return !AndroidDevice.DeniedPermissions.Contains(permission);
	}

	public static void RequestPermission(Permission permission)
	{
		AndroidDevice.RequestPermission(permission);
	}

	// A parameter of the activity's launch, or null.
	public static string GetApplicationParameter(string name)
	{
		return AndroidDevice.LaunchParameters.GetValueOrDefault(name);
	}

	public static string GetExternalStorageDir()
	{
		return AndroidDevice.Folder("sdcard");
	}

	public static string GetFilesDir()
	{
		return AndroidDevice.Folder("files");
	}

	public static string GetPicturesDir()
	{
		return AndroidDevice.Folder("sdcard/Pictures");
	}

	public static void LaunchApp(string packageName)
	{
		AndroidDevice.LaunchedApps.Add(packageName);
	}

	public static void RefreshGallery(string path)
	{
		AndroidDevice.RefreshedGallery.Add(path);
	}

	public static void ViewImage(string uri)
	{
		AndroidDevice.ViewedImages.Add(uri);
	}
}
