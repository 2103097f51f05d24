using System.Collections.Generic;

using DRANEVIK;

public class ApplicationParametersManager
{
	private static ApplicationParametersManager _instance = null;
	public static ApplicationParametersManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new ApplicationParametersManager();
				_instance.Init();
			}
			
			return _instance;
		}
	}

	List<string> consumedParameters;
	void Init()
	{
		consumedParameters = new List<string>();

		username = CallNative.GetApplicationParameter("Username");
	}

	string username;
	public string GetParam(string name)
	{
		// Parameters are ignored unless the launcher named the user who is currently logged in.
		if(username == null || username != DRANEVIK.ExternalData.GetCurrentUsername())
		{
			return null;
		}

		// Each parameter is returned only once per launch; Init clears this list on each new
		// activity.
		if(consumedParameters.Contains(name))
		{
			return null;
		}

		string param = CallNative.GetApplicationParameter(name);
		consumedParameters.Add(name);

		return param;
	}

	public static bool GoBackToVideoApp = false;
	public static string GoBackToAppTarget = null;
	public void NewActivityLaunched()
	{
		Init();

		string slotParam = GetParam("Slot");
		if(slotParam == null)
		{
			return;
		}

		// A non-numeric Slot throws here.
		int slot = int.Parse(slotParam);

		//Parse command
		string command = GetParam("Command");
		if(command == null)
		{
			return;
		}

		// Accepts "ExportModel" alone or "ExportModel" followed by one separator char and a target
		// app id.
		if(!(command == "ExportModel" || (command.Length > 11 && command.Substring(0, 11) == "ExportModel")))
		{
			return;
		}

		int current = Dranevik.Instance.GetProfile().GetActiveSlot();
		ProfileData pd = new ProfileData (Dranevik.Instance.GetProfile().GetProfileData ());

		UnityEngine.Debug.Log("asdfasdf:" + pd.activeSlot + " " + slot);
		if(pd.activeSlot == slot)
		{
			GoBackToVideoApp = true;

			if (command.Length == 11) 
			{
				GoBackToAppTarget = "com.DRANEVIK.VMV";
			}
			else
			{
				// Skips the 11-character command plus the separator, e.g. "ExportModel:x.y" gives
				// "x.y".
				GoBackToAppTarget = command.Substring(12);
			}
			
			//we shouldn't have the problem of wanting custom functions or being in the middle of popups, as this happens occurs before the
			//user has managed to do anything, as it happens when only the green screen is active

			//There shouldn't be a need to Finish() the old activity, as this happens when we launch the app for the first time
			//(and hence there should not be any other activity)
			//(consider when calling another app, this will not affect the activity that launched it, so we're fine
			
			UIManager.Instance.PopOff();
			
			UIManager.Instance.CloseDranevikDoors();
			
			UIManager.Instance.SetUnbusy();

			Manager.Instance.sessionMan.RequestState = AppState.eWallpaper;
			
			return;
		}

		// A different slot needs the avatar rebuilt before exporting, so the profile is reset
		// around Shutdown.
		UIManager.Instance.PopOff();
		UIManager.Instance.CloseDranevikDoors();

		pd.activeSlot = slot;

		InventoryData id = Dranevik.Instance.GetProfile().GetInventoryData();
		List<string> _inv = Dranevik.Instance.GetProfile().GetInventory().Get();
		SettingsData _s = Dranevik.Instance.GetProfile().GetSettingsData();
		
		// Set both before and after Shutdown so the sex is read from the new slot and the data
		// survives the reset.
		Dranevik.Instance.GetProfile().SetProfileData(pd);
		
		DRANEVIK.Sex sex = Dranevik.Instance.GetProfile().GetDranevikData(false).sex;
		
		Dranevik.Instance.Shutdown();
		Dranevik.Instance.GetProfile().SetProfileData(pd);
		Dranevik.Instance.GetProfile().SetSettingsData(_s);
		Dranevik.Instance.GetProfile().SetInventoryData(id);
		Dranevik.Instance.GetProfile().GetInventory().Set(_inv);
		
		if(command.Length == 11)
		{
				GoBackToAppTarget = "com.DRANEVIK.VMV";
		}
		else
		{
			GoBackToAppTarget = command.Substring(12);
		}
		
		// Subscribed before loading so the export starts once the new slot's equipped assets are
		// ready.
		DRANEVIK.Dranevik.finishedLoadingEquippedAssetsEvent += EquippedEvent;

		for(int i = 1; i != pd.usedSlots.Length; ++i)
		{
			DranevikData.Load(DranevikProfile.PROFILE_BUCKET_SLOTS, pd.usedSlots[i] - '0');
		}
		Dranevik.Instance.Init(sex);

	}

	private void EquippedEvent()
	{
		Dranevik.finishedLoadingEquippedAssetsEvent -= EquippedEvent;
		GoBackToVideoApp = true;
		UIManager.Instance.SetUnbusy();
		Manager.Instance.sessionMan.RequestState = AppState.eWallpaper;
	}
}
