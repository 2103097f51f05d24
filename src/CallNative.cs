using UnityEngine;

/// <summary>
/// The bridge to the app's Android plugin. Permission answers come back asynchronously as
/// native messages to MessageReceiver (PermissionRequestGranted/Denied with the numeric id).
/// </summary>
public static class CallNative
{
	/// <summary>
	/// Four permissions; the upper-case Android names and Microphone are aliases.
	/// </summary>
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
		return AndroidDevice.HasPermission(permission);
	}

	public static void RequestPermission(Permission permission)
	{
		AndroidDevice.RequestPermission(permission);
	}

	/// <summary>
	/// A parameter of the activity's launch, or null.
	/// </summary>
	public static string GetApplicationParameter(string name)
	{
		return AndroidDevice.GetApplicationParameter(name);
	}

	public static string GetExternalStorageDir()
	{
		return AndroidDevice.GetExternalStorageDir();
	}

	public static string GetFilesDir()
	{
		return AndroidDevice.GetFilesDir();
	}

	public static string GetPicturesDir()
	{
		return AndroidDevice.GetPicturesDir();
	}

	public static void LaunchApp(string packageName)
	{
		AndroidDevice.LaunchApp(packageName);
	}

	public static void RefreshGallery(string path)
	{
		AndroidDevice.RefreshGallery(path);
	}

	public static void ViewImage(string uri)
	{
		AndroidDevice.ViewImage(uri);
	}
}
