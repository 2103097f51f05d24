/*
 * Lists filled profile slots 1–6 with icon and name; picking one puts that slot's model file into
 * the wallpaper folder as LWP.bin. If the picked slot is active, GoExport runs at once. Otherwise
 * GoExport(true) copies an existing file without switching; failing that, the slot is checked, the
 * profile is reloaded with it active, and GoExport runs after equipped assets load. With no model
 * file, GoExport opens the exporter state instead.
 */
using UnityEngine;
using System.Collections.Generic;

using DRANEVIK;

public class WallpaperSelectionDisplay : MonoBehaviour
{
	public GameObject entryPrefab;
	public UISprite listContainer;
	public Transform rootAnchor;

	public CustomButton exitButton;
	public CustomButton cancelButton;

	public CustomButton lwpButton;

	private static GameObject current;

	public static void DestroyMe()
	{
		if(current != null)
		{
			Destroy(current);
		}
	}

	[ContextMenu("Init")]
	public void Init()
	{
		// DestroyImmediate lowers childCount on each pass; a deferred Destroy would leave the
		// count unchanged and the loop would never end.
		while(listContainer.transform.childCount != 0)
		{
			DestroyImmediate(listContainer.transform.GetChild(0).gameObject);
		}
		
		Transform last = rootAnchor;
		int count = 0;

		exitButton.PressReleasedCallBack = ExitCB;
		cancelButton.PressReleasedCallBack = ExitCB;

		lwpButton.PressReleasedCallBack = LoadLWPCB;
		
		// Empty slots are skipped, so entry names are list positions while cb.Data holds the slot;
		// filled slots 1 and 3 become names "0", "1" with data "1", "3".
		for(int i = 1; i != 7; ++i)
		{
			var data = Dranevik.Instance.GetProfile().GetDranevikData(i);
			if(data != null)
			{
				GameObject go = Instantiate(entryPrefab) as GameObject;
				go.name = count.ToString();
				count++;
				
				go.transform.parent = listContainer.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				
				UISprite s = go.GetComponent<UISprite>();
				
				// Each entry is anchored to the previous one, the first to rootAnchor, which
				// chains them down the list.
				s.topAnchor.target = last;
				s.bottomAnchor.target = last;
				s.leftAnchor.target = last;
				s.rightAnchor.target = last;

				last = s.transform;

				s.ResetAnchors();
				
				if(count == 1)
				{
					s.topAnchor.relative = 0.0f;
					s.topAnchor.absolute = - 10;
					
					s.bottomAnchor.relative = 0.0f;
					s.bottomAnchor.absolute = - 130;
					
					s.leftAnchor.relative = 0.0f;
					s.leftAnchor.absolute = 5;
					
					s.rightAnchor.relative = 1.0f;
					s.rightAnchor.absolute = - 10;
				}
				else
				{
					s.topAnchor.relative = 0.0f;
					s.topAnchor.absolute = 0;
					
					s.bottomAnchor.relative = 0.0f;
					s.bottomAnchor.absolute = - 120;
					
					s.leftAnchor.relative = 0.0f;
					s.leftAnchor.absolute = 0;
					
					s.rightAnchor.relative = 1.0f;
					s.rightAnchor.absolute = 0;
				}

				// A missing or unreadable icon file is swallowed, leaving the entry's prefab
				// texture.
				try
				{
					UITexture t = go.transform.GetChild(0).GetComponent<UITexture>();

					string texturePath = OfflineSerialisedData.rootDirectory + ExternalData.GetCurrentUsername() + "/__Icons/Icon";

					var datas = System.IO.File.ReadAllBytes(texturePath  + i + ".png");
					Texture2D tex = new Texture2D(256, 256);
					tex.wrapMode = TextureWrapMode.Clamp;
					tex.LoadImage(datas);

					t.mainTexture = tex;
				}
				catch(System.Exception)
				{
				}

				UILabel l = go.transform.GetChild(1).GetComponent<UILabel>();
				if(data.dranevikName == null || data.dranevikName == string.Empty)
				{
					data.dranevikName = DranevikData.GetDefaultName(data.sex, i);
				}
				l.text = data.dranevikName;
				
				CustomButton cb = go.GetComponent<CustomButton>();
				cb.PressReleasedCallBack = SelectionCB;
				cb.Data = i.ToString();
				// The tour names no control on this screen: it neither greys the entries nor hears of them.
				cb.InTour = false;
			}
		}
		
		// Sizes the container to the entries, e.g. three entries give -370.
		listContainer.bottomAnchor.absolute = count * -120 - 10;
	}

	public void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape) && BackButtonManager.Instance.DoneThisFrame())
		{
			ExitCB(null, null);
		}
	}

	public static bool ExportToLiveWallpaper = false;

	private int mSelection;
	private int mSelectionSlotIndex = -1;

	private string WallpaperFolder()
	{
		string e = CallNative.GetFilesDir();
		if(!System.IO.Directory.Exists(e))
		{
			if(e != string.Empty)
			{
				System.IO.Directory.CreateDirectory(e);
			}
		}
		
		return e;
	}

	void SelectionCB(GameObject obj, string data)
	{
		Debug.Log("Selected: " + data);
		mSelection = int.Parse(data);

		// Hides the tick (child 2) on the previously chosen entry; the index is the list position
		// parsed from the entry name.
		if(mSelectionSlotIndex != -1)
		{
			listContainer.transform.GetChild(mSelectionSlotIndex).GetChild(2).gameObject.SetActive(false);
		}
		mSelectionSlotIndex = int.Parse(obj.name);

		int current = Dranevik.Instance.GetProfile().GetActiveSlot();

		if(this.mSelection == current)
		{
			//Busy so we can't switch
			UIManager.Instance.Busy = true;

			Debug.Log("Exporting");
			GoExport();
		}
		else
		{
			// An existing model file is copied without switching; only a missing one leads on to
			// the slot switch.
			if(GoExport(true))
			{
				return;
			}

			Debug.Log("Switching first");

			//Busy so we can't switch
			UIManager.Instance.Busy = true;

			//Close the doors
			UIManager.Instance.CloseDranevikDoors();
			
			//disable both screen
			this.GetComponent<UIPanel>().enabled = false;

			// Remembers the slot that was active before switching; reset to -1 if the check fails.
			OldSlot = current;

			StartCoroutine(Dranevik.Instance.CheckEquippedAssets(mSelection, ChangeSlotPossibleCB));
		}
	}

	bool GoExport(bool needSwitch = false)
	{
		// Builds the model path, e.g. slot 4 gives Model4.bin under the user's __Models folder.
		string bin = OfflineSerialisedData.rootDirectory
									+ ExternalData.GetCurrentUsername()
									+ "/__Models/Model";
		string path = bin + mSelection + ".bin";
		if(System.IO.File.Exists(path))
		{
			UIManager.Instance.Busy = false;
			UIManager.Instance.OpenDoors();
			Debug.Log("Simply copying");

			// Overwrite is on, so each export replaces the previous LWP.bin.
			System.IO.File.Copy(path, WallpaperFolder() + "/LWP.bin", true);

			listContainer.transform.GetChild(mSelectionSlotIndex).GetChild(2).gameObject.SetActive(true);
		}
		else
		{
			if(needSwitch)
			{
				// Returns false only here, when no file exists and the caller intends to switch
				// first.
				return false;
			}
			Debug.Log("Opening exporter");
			ExportToLiveWallpaper = true;
			UIManager.Instance.CloseDranevikDoors();
			UIManager.Instance.CustomMenu1.Close();
			Manager.Instance.loadingMan.State = LoadingState.AllLoaded;
			Manager.Instance.sessionMan.RequestState = AppState.eWallpaper;

			UIManager.Instance.mUIState = UIManager.eState.WallpaperExport;

			Destroy(gameObject);
		}
		return true;
	}

	void ClosePopUpCB(GameObject obj, string data)
	{
		UIManager.Instance.PopOff();
	}

	public static int OldSlot = -1;

	void ChangeSlotPossibleCB(bool success)
	{
		Debug.Log("Check finished: " + success);
		if(success)
		{
			//Busy so we can't switch
			UIManager.Instance.Busy = true;

			// Profile, inventory and settings data are read before Shutdown and written back after
			// it, with activeSlot changed to the chosen slot.
			ProfileData pd = new ProfileData (Dranevik.Instance.GetProfile().GetProfileData ());
			InventoryData id = Dranevik.Instance.GetProfile ().GetInventoryData ();
			List<string> _inv = Dranevik.Instance.GetProfile ().GetInventory ().Get ();
			SettingsData _s = Dranevik.Instance.GetProfile ().GetSettingsData ();
			
			Dranevik.Instance.Shutdown ();
			Dranevik.Instance.GetProfile().SetSettingsData (_s);
			Dranevik.Instance.GetProfile().SetInventoryData(id);
			Dranevik.Instance.GetProfile ().GetInventory().Set (_inv);
			
			pd.activeSlot = mSelection;
			Dranevik.Instance.GetProfile().SetProfileData(pd);
			
			// Subscribed before the loads start so their completion is not missed.
			DranevikData.dataLoadedEvent += LoadedEvent;
			
			// Starts at index 1, and each character becomes a slot number by subtracting '0', e.g.
			// '3' gives 3.
			for(int i = 1; i != pd.usedSlots.Length; ++i)
			{
				DranevikData.Load(DranevikProfile.PROFILE_BUCKET_SLOTS, pd.usedSlots[i] - '0');
			}
		}
		else
		{
			OldSlot = -1;
			
			//show no-internet popup
			UIManager.Instance.CreateOneButtonPopUp(Localization.Get("kNoInternetWarningFeature"),
			                                        Localization.Get("kNoInternetWarningFeatureDesc"),
			                                        Localization.Get("kOK"), null, null, null);
			
			//can go back to normal
			UIManager.Instance.Busy = false;
			UIManager.Instance.OpenDoors();

			return;
		}
	}

	private void LoadedEvent()
	{
		// Unsubscribes so the handler runs once per switch.
		DranevikData.dataLoadedEvent -= LoadedEvent;

		DRANEVIK.Dranevik.finishedLoadingEquippedAssetsEvent += EquippedEvent;
		Dranevik.Instance.Init(Dranevik.Instance.GetProfile().GetDranevikData(false).sex);
	}


	void EquippedEvent()
	{
		Dranevik.finishedLoadingEquippedAssetsEvent -= EquippedEvent;
		// Runs without needSwitch, so a missing file now opens the exporter instead of returning.
		GoExport();
    }

	void ExitCB(GameObject obj, string data)
	{
		BackButtonManager.Instance.CustomFunction(() => { this.ExitCB(null, null); });
		Destroy(gameObject);
		Manager.Instance.sessionMan.RequestState = AppState.eHome;
	}

	void LoadLWPCB(GameObject obj, string data)
	{
		CallNative.LaunchApp("com.DRANEVIK.LWP");
	}
}
