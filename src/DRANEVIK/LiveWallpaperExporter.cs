using System.Collections;
using System.IO;
using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// The live wallpaper scene (state eWallpaper) and its exporter. Entered with
	/// WallpaperSelectionDisplay.ExportToLiveWallpaper set, it writes the active slot's avatar to
	/// its model file and hands that to the live wallpaper as LWP.bin, launches the app that asked
	/// for the export (ApplicationParametersManager) and goes home.
	/// </summary>
	public class LiveWallpaperExporter : Scene
	{
		public override void OnStateChange(AppState prevState, AppState newState)
		{
			if (WallpaperSelectionDisplay.ExportToLiveWallpaper)
			{
				StartCoroutine(Export());
			}
		}

		/// <summary>
		/// The slot's look, written as the app keeps its objects on the device, to
		/// OfflineSerialisedData.modelFilename(slot).
		/// </summary>
		public static void WriteModel(DranevikData data, int slot)
		{
			OfflineSerialisedData model = new OfflineSerialisedData(ExternalData.GetCurrentUsername(), "__Models", Path.GetFileName(OfflineSerialisedData.modelFilename(slot)));
			data.Write(model);
			model.SaveOffline();
		}

		private IEnumerator Export()
		{
			// The next frame, once the slot list that asked has handed over.
			yield return null;

			int slot = Dranevik.Instance.GetProfile().GetActiveSlot();
			WriteModel(Dranevik.Instance.GetProfile().GetDranevikData(false), slot);
			string folder = CallNative.GetFilesDir();
			Directory.CreateDirectory(folder);
			File.Copy(OfflineSerialisedData.modelFilename(slot), folder + "/LWP.bin", true);

			WallpaperSelectionDisplay.ExportToLiveWallpaper = false;
			UIManager.Instance.OpenDoors();
			UIManager.Instance.Busy = false;
			UIManager.Instance.mUIState = UIManager.eState.eNone;

			// The app that asked is launched once; this app waits at home for the user's return.
			if (ApplicationParametersManager.GoBackToVideoApp)
			{
				ApplicationParametersManager.GoBackToVideoApp = false;
				CallNative.LaunchApp(ApplicationParametersManager.GoBackToAppTarget);
			}
			Manager.Instance.sessionMan.RequestState = AppState.eHome;
		}
	}
}
