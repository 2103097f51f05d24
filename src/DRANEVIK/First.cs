/*
 * Starts the app once the managers exist and write-storage permission is granted. Start applies
 * screen settings, subscribes GotoFirstScene to MessageReceiver.storagePermissionDel and caches
 * the current permission flags. Update then requests storage permission once. GotoFirstScene
 * either moves the session to FirstState or shows a popup that re-requests permission or quits.
 */
using UnityEngine;
using MelreMex;

namespace DRANEVIK
{
	public class First : Scene
	{
		public static bool IsBoilerPlate = false;
		public AppState FirstState = AppState.eAuthenticate;

		void Start () 
		{
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Screen.fullScreen = true;
			Application.targetFrameRate = 60;

			// Paired with the removal in OnDestroy, so the static delegate never calls back into a
			// destroyed scene.
			MessageReceiver.storagePermissionDel += GotoFirstScene;
			poppedUpOnce = false;
			checkStoragePermission = false;

			MessageReceiver.gotWriteStorageP = CallNative.HasPermission(CallNative.Permission.WRITE_EXTERNAL_STORAGE);
			MessageReceiver.gotCamP = CallNative.HasPermission(CallNative.Permission.CAMERA);
			MessageReceiver.gotRecordP = CallNative.HasPermission(CallNative.Permission.RECORD_AUDIO);
			MessageReceiver.gotTelP = CallNative.HasPermission(CallNative.Permission.READ_PHONE_STATE);
		}

		void OnDestroy()
		{
			MessageReceiver.storagePermissionDel -= GotoFirstScene;
		}

		void Update () 
		{
			// The request waits until Manager and its sessionMan exist, because GotoFirstScene
			// writes to sessionMan. checkStoragePermission limits it to one request per scene
			// instance.
			if(!bFirstSceneDone && IsReady () && !checkStoragePermission)
			{
				// Call Native to ask Storage Permission if not given already.
				CallNative.RequestPermission(CallNative.Permission.WRITE_EXTERNAL_STORAGE);
				checkStoragePermission = true;
			}
		}
		
		private bool bFirstSceneDone = false;
		private bool poppedUpOnce = false;
		private bool checkStoragePermission = false;
		public	void	GotoFirstScene()
		{
			if(MessageReceiver.gotWriteStorageP)
			{
				bFirstSceneDone = true;
				SingletonComponent<Manager>.Instance.sessionMan.RequestState = FirstState;
			}
			else
			{
				// Show a dialog for manually giving permission.
				SingletonComponent<UIManager>.Instance.Busy = false;
				// Both button callbacks are StoragePerCB, which tells them apart by the clicked
				// object's name.
				SingletonComponent<UIManager>.Instance.CreateTwoButtonPopUp(Localization.Get("kNoPermissions"), Localization.Get("kStorage"),
					Localization.Get("kOK"), Localization.Get("kCancel"), StoragePerCB, null, StoragePerCB, false);
			}
		}

		private bool IsReady()
		{
			if(!SingletonComponent<Manager>.Instance) return false;
			if(!SingletonComponent<Manager>.Instance.sessionMan) return false;

			return true;
		}

		private	void	StoragePerCB(GameObject obj, string data)
		{				
			// "Button2" quits; any other button closes the popup and asks for permission again.
			if(obj.name == "Button2")
			{
				Application.Quit();
			}
			else
			{
				SingletonComponent<UIManager>.Instance.PopOff();
				CallNative.RequestPermission(CallNative.Permission.WRITE_EXTERNAL_STORAGE);
			}
		}

		public	bool	Android6()
		{
			System.IntPtr ve = AndroidJNI.FindClass ("android.os.Build$VERSION");
			System.IntPtr id = AndroidJNI.GetStaticFieldID (ve, "SDK_INT", "I");
			int sdk_int = AndroidJNI.GetStaticIntField (ve, id);

			// Returns true for API level 23 or higher, which is Android 6.0 and later.
			return (sdk_int > 22) ? true : false;
		}
	}
}
