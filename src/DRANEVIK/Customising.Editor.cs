using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// The editor half of Customising: the bars, the screens, swipe selection, the randomiser and
	/// the avatar's rotation.
	/// </summary>
	public partial class Customising
	{
		/// <summary>
		/// The randomiser's steps: it rolls through mRandDranevikMax random presets, then waits
		/// for a swipe to roll again.
		/// </summary>
		private enum eRandSequence
		{
			None,
			Rolling,
			Done
		}

		/// <summary>
		/// The order of CusPrefabs.
		/// </summary>
		private enum eCusPrefab
		{
			TopBar = 0,
			BotBar,
			FullScreenButton,
			WardrobeBar,
			SlotEntry
		}

		/// <summary>
		/// Saves what the editor changed: the active slot's look, exported again as its live
		/// wallpaper model, and, when the wallpaper or the active slot changed, the profile.
		/// </summary>
		private class SavingAndExporting
		{
			public void Save(DranevikData data, int slot, bool profileChanged)
			{
				data.Save(DranevikProfile.PROFILE_BUCKET_SLOTS, DranevikData.CreateSlotName(slot));
				LiveWallpaperExporter.WriteModel(data, slot);

				if (profileChanged)
				{
					ProfileData.Save(DranevikProfile.PROFILE_BUCKET_NAME, false);
				}
			}
		}

		private const float RandStepTime = 0.2f;
		private const float RotateStep = 45f;

		private GameObject[] mScreens = new GameObject[(int)eCustomiseSequences.Max];
		private bool mFullScreen = false;

		private DranevikData CurrentData()
		{
			return Dranevik.Instance.GetProfile().GetDranevikData(false);
		}

		private eCustomiseSequences[] FaceSequence()
		{
			return mSexChosen == Sex.Female ? CustomiseSequenceF : CustomiseSequenceM;
		}

		private GameObject CreateFromPrefab(eCusPrefab prefab)
		{
			if (mUIParent == null)
			{
				mUIParent = new GameObject("CustomiseUI").transform;
				mUIParent.parent = transform;
			}
			GameObject obj = (GameObject)Instantiate(CusPrefabs[(int)prefab]);
			obj.name = CusPrefabs[(int)prefab].name;
			obj.transform.parent = mUIParent;
			return obj;
		}

		private CustomButton SetButton(Transform buttonT)
		{
			CustomButton button = buttonT.GetComponent<CustomButton>();
			button.PressReleasedCallBack = ButtonCB;
			return button;
		}

		/// <summary>
		/// The top bar holds the screen title and the TopBarIcons buttons.
		/// </summary>
		private void CreateTopBar(int startSeq)
		{
			mTopBar = CreateFromPrefab(eCusPrefab.TopBar);
			mTitleText = mTopBar.transform.Find("Title").GetComponent<UILabel>();

			foreach (string icon in TopBarIcons)
			{
				SetButton(mTopBar.transform.Find(icon));
			}
		}

		/// <summary>
		/// The bottom bar holds the swipe arrows, the rotate buttons and one category button per
		/// face screen of the avatar's sex, plus the randomiser.
		/// </summary>
		private void CreateBotBar(int startSeq)
		{
			mBotBar = CreateFromPrefab(eCusPrefab.BotBar);
			Transform barT = mBotBar.transform;

			mLeftSwipeSpr = barT.Find("LeftArrow").GetComponent<UISprite>();
			mRightSwipeSpr = barT.Find("RightArrow").GetComponent<UISprite>();
			mLeftSwipeBtn = SetButton(mLeftSwipeSpr.transform);
			mRightSwipeBtn = SetButton(mRightSwipeSpr.transform);

			SetButton(barT.Find("RotateLeft"));
			SetButton(barT.Find("RotateRight"));

			mSexChosen = CurrentData().sex;
			Transform categoriesT = barT.Find("Categories");
			List<eCustomiseSequences> categories = new List<eCustomiseSequences>(FaceSequence());
			categories.Add(eCustomiseSequences.Randomise);
			foreach (eCustomiseSequences seq in categories)
			{
				GameObject category = new GameObject("Category_" + seq);
				category.transform.parent = categoriesT;
				category.AddComponent<UISprite>().spriteName = "Customise_Category_" + seq;
				category.AddComponent<CustomButton>();
				SetButton(category.transform).Data = seq.ToString();
			}
		}

		/// <summary>
		/// A tap on the full-screen button hides the bars and the screen to show the avatar
		/// alone; a second tap brings them back.
		/// </summary>
		private void CreateFullScreenButton()
		{
			mFullScreenPreviewObj = CreateFromPrefab(eCusPrefab.FullScreenButton);
			SetButton(mFullScreenPreviewObj.transform);
		}

		/// <summary>
		/// Reads the avatar's current choices and option counts, and requests the first screen.
		/// </summary>
		private void UpdateSelection(int startSeq)
		{
			DranevikData data = CurrentData();
			mSexChosen = data.sex;

			// Every screen up to ChangeSex; WardrobeButtons is only a start value, never a screen.
			for (int i = 1; i < mSelection.Length; ++i)
			{
				eCustomiseSequences seq = (eCustomiseSequences)i;
				mMaxSelection[i] = OptionCount(seq);
				int choice = seq == eCustomiseSequences.BackGround ? Dranevik.Instance.GetProfile().GetProfileData().wallpaper : data.selection[i];
				mSelection[i] = Mathf.Clamp(choice, 0, Mathf.Max(0, mMaxSelection[i] - 1));
			}

			mRequestSequence = startSeq == (int)eCustomiseSequences.WardrobeButtons ? eCustomiseSequences.Wardrobe : (eCustomiseSequences)startSeq;
		}

		/// <summary>
		/// The option count of a screen: from its style enum for the avatar's sex, from its
		/// colour list, or from its asset list (the sexes, the wardrobe's body parts, the
		/// backgrounds); 0 for screens without options.
		/// </summary>
		private int OptionCount(eCustomiseSequences seq)
		{
			bool female = mSexChosen == Sex.Female;
			switch (seq)
			{
				case eCustomiseSequences.Sex:
					return 2;
				case eCustomiseSequences.Wardrobe:
					return WardobeBarIcons.Length;
				case eCustomiseSequences.Chin:
					return StyleCount(typeof(JawStyle));
				case eCustomiseSequences.Nose:
					return StyleCount(typeof(NoseStyle));
				case eCustomiseSequences.Eyes:
					return StyleCount(typeof(EyeStyle));
				case eCustomiseSequences.EyeBrows:
					return StyleCount(typeof(BrowStyle));
				case eCustomiseSequences.Mouth:
					return StyleCount(typeof(MouthStyle));
				case eCustomiseSequences.Ears:
					return StyleCount(typeof(EarStyle));
				case eCustomiseSequences.Hair:
					return hairColours.Length;
				case eCustomiseSequences.Skin:
					return skinColours.Length;
				case eCustomiseSequences.FacialHair:
					return facialHairColours.Length;
				case eCustomiseSequences.EyeShadow:
					return eyeShadowColours.Length;
				case eCustomiseSequences.Glasses:
					return (female ? FemaleGlassesAssets : MaleGlassesAssets).Count;
				case eCustomiseSequences.BackGround:
					return BGInfo != null ? BGInfo.Length : 0;
				default:
					return 0;
			}
		}

		private int StyleCount(Type styleEnum)
		{
			string suffix = "_" + (mSexChosen == Sex.Female ? Sex.Female : Sex.Male);
			return Enum.GetNames(styleEnum).Count(name => name.EndsWith(suffix));
		}

		/// <summary>
		/// Builds every screen once, hidden, from ScreenPrefabs (indexed by eCustomiseSequences),
		/// with its title key and its Next button (shown during a sequence); the wardrobe screen
		/// gets the wardrobe bar, one button per body part.
		/// </summary>
		private IEnumerator CreateAll()
		{
			mAllCreated = false;
			yield return null;

			for (int i = 1; i < mSelection.Length; ++i)
			{
				eCustomiseSequences seq = (eCustomiseSequences)i;
				cusTitles[i] = "kCus" + seq;

				GameObject screen = (GameObject)Instantiate(ScreenPrefabs[i]);
				screen.name = seq + "Screen";
				screen.transform.parent = mUIParent;
				screen.SetActive(false);
				mScreens[i] = screen;
				SetButton(screen.transform.Find("Next"));
			}

			mWardrobeBar = CreateFromPrefab(eCusPrefab.WardrobeBar);
			mWardrobeBar.transform.parent = mScreens[(int)eCustomiseSequences.Wardrobe].transform;
			for (int i = 0; i < WardobeBarIcons.Length; ++i)
			{
				CustomButton icon = mWardrobeBar.transform.Find(WardobeBarIcons[i]).GetComponent<CustomButton>();
				icon.PressReleasedCallBack = WardrobeBarCB;
				icon.Data = i.ToString();
			}

			mAllCreated = true;
		}

		/// <summary>
		/// Shows the screen of mSequenceNo and sets its title, its option label and the UI state
		/// the tutorial reads.
		/// </summary>
		private void CreateSequence()
		{
			currentScreen = mSequenceNo;

			mActiveObj = mScreens[(int)mSequenceNo];
			if (mActiveObj != null)
			{
				mActiveObj.SetActive(!mFullScreen);
				mActiveObj.transform.Find("Next").gameObject.SetActive(mSeq != null);
			}
			if (mSequenceNo == eCustomiseSequences.Slots)
			{
				ListSlots();
			}

			mTitleText.text = Localization.Get(cusTitles[(int)mSequenceNo]);

			mUIMan.mUIState = mSequenceNo == eCustomiseSequences.Wardrobe ? UIManager.eState.Customise_Wardrobe : UIManager.eState.Customise_Customising;
			if (mSequenceNo == eCustomiseSequences.Randomise)
			{
				mRandSeq = eRandSequence.Rolling;
				mRandTimer = 0;
				mRandDranevikNum = 0;
			}

			UpdateOptionLabel();
		}

		/// <summary>
		/// The screen's label shows the choice as "n / count", or by its name (the sex, the body
		/// part, the background); the randomiser shows its state.
		/// </summary>
		private void UpdateOptionLabel()
		{
			if (mActiveObj == null)
			{
				return;
			}
			UILabel label = mActiveObj.transform.Find("Label").GetComponent<UILabel>();
			int seq = (int)mSequenceNo;
			switch (mSequenceNo)
			{
				case eCustomiseSequences.Randomise:
					label.text = Localization.Get(mRandSeq == eRandSequence.Done ? "kCusRandomDone" : "kCusRandomising");
					break;
				case eCustomiseSequences.Sex:
					label.text = mSexChosen.ToString();
					break;
				case eCustomiseSequences.Wardrobe:
					label.text = WardobeBarIcons[mSelection[seq]].Substring("Icon1_".Length);
					break;
				case eCustomiseSequences.BackGround:
					label.text = BGInfo[mSelection[seq]].label;
					break;
				default:
					label.text = mMaxSelection[seq] > 0 ? string.Format("{0} / {1}", mSelection[seq] + 1, mMaxSelection[seq]) : string.Empty;
					break;
			}
		}

		/// <summary>
		/// A swipe left shows the next option of the current screen, a swipe right the previous
		/// one; the choice goes into the avatar's data. On the randomiser a swipe rolls again.
		/// </summary>
		private void HandleSwipeGesture(int fingerIndex, FingerGestures.SwipeDirection direction)
		{
			if (!mActive || mFullScreen)
			{
				return;
			}

			if (mSequenceNo == eCustomiseSequences.Randomise)
			{
				if (mRandSeq == eRandSequence.Done)
				{
					mRandSeq = eRandSequence.Rolling;
					mRandDranevikNum = 0;
					UpdateOptionLabel();
				}
				return;
			}

			int step = direction == FingerGestures.SwipeDirection.Left ? 1 : direction == FingerGestures.SwipeDirection.Right ? -1 : 0;
			Select(mSequenceNo, mSelection[(int)mSequenceNo] + step);
		}

		/// <summary>
		/// Sets the screen's choice (kept within its options) and writes it into the avatar's
		/// data; the background choice goes to the profile's wallpaper and is shown behind the
		/// avatar. The sex choice (male, then female) sets the avatar's sex and so the options of
		/// the face screens.
		/// </summary>
		private void Select(eCustomiseSequences seq, int choice)
		{
			int i = (int)seq;
			if (mMaxSelection[i] == 0)
			{
				return;
			}

			choice = Mathf.Clamp(choice, 0, mMaxSelection[i] - 1);
			if (choice == mSelection[i])
			{
				return;
			}

			mSelection[i] = choice;
			if (seq == eCustomiseSequences.BackGround)
			{
				Dranevik.Instance.GetProfile().GetProfileData().wallpaper = choice;
				BackGround.Instance.GetUITexture().mainTexture = BGInfo[choice].texture;
			}
			else
			{
				CurrentData().selection[i] = choice;
			}
			if (seq == eCustomiseSequences.Sex)
			{
				CurrentData().sex = (Sex)(choice + 1);
				UpdateSelection(i);
			}

			if (seq == mSequenceNo)
			{
				UpdateOptionLabel();
				SingletonComponent<Manager>.Instance.audioMan.PlaySound(ClipType.ButtonSwipeItem);
			}
		}

		private bool IsAssetLoading()
		{
			return !string.IsNullOrEmpty(assetLoading);
		}

		/// <summary>
		/// While rolling, a new random preset (a random choice on every face screen) is shown
		/// every RandStepTime seconds, mRandDranevikMax times; the last one stays.
		/// </summary>
		private void UpdateRandomiser()
		{
			if (mRandSeq != eRandSequence.Rolling)
			{
				return;
			}

			mRandTimer += Time.deltaTime;
			if (mRandTimer < RandStepTime)
			{
				return;
			}
			mRandTimer = 0;

			foreach (eCustomiseSequences seq in FaceSequence())
			{
				Select(seq, UnityEngine.Random.Range(0, mMaxSelection[(int)seq]));
			}

			mRandDranevikNum++;
			if (mRandDranevikNum >= mRandDranevikMax)
			{
				mRandSeq = eRandSequence.Done;
				UpdateOptionLabel();
			}
		}

		/// <summary>
		/// The avatar's angle eases toward the desired angle.
		/// </summary>
		private void UpdateDranevikRotation()
		{
			vmUtils.TendToValue(ref mDranevikRotationY, mDranevikDesiredRotationY, mDranevikRotationSpeed);
			Dranevik.Instance.transform.localEulerAngles = new Vector3(0, mDranevikRotationY, 0);
		}

		private void StopCustomisingHair()
		{
			if (CameraRoot != null)
			{
				CameraRoot.SetActive(false);
			}
		}

		/// <summary>
		/// The tutorial's call: it shows the wardrobe.
		/// </summary>
		private void TutNotifCB()
		{
			mRequestSequence = eCustomiseSequences.Wardrobe;
		}

		/// <summary>
		/// The editor's buttons. The top-bar icons jump to a sequence (the face screens for the
		/// avatar's sex, the wardrobe, the background, the slots) or save and leave; a tap also
		/// plays the button sound, a jump made by SelectSequence (backButtonRunning) does not.
		/// </summary>
		private void ButtonCB(GameObject obj, string data)
		{
			if (!backButtonRunning)
			{
				SingletonComponent<Manager>.Instance.audioMan.PlaySound(ClipType.ButtonPress);
			}

			switch (obj.name)
			{
				case "Icon1_Customise":
					mRequestSequence = FaceSequence()[0];
					break;
				case "Icon2_Wardrobe":
					mRequestSequence = WardrobeSequence[0];
					break;
				case "Icon3_Background":
					mRequestSequence = BackGroundSequence[0];
					break;
				case "Icon5_Slots":
					mRequestSequence = SlotSequence[0];
					break;
				case "Icon6_Exit":
					SaveAndExit();
					break;
				case "LeftArrow":
					Select(mSequenceNo, mSelection[(int)mSequenceNo] - 1);
					break;
				case "RightArrow":
					Select(mSequenceNo, mSelection[(int)mSequenceNo] + 1);
					break;
				case "RotateLeft":
					mDranevikDesiredRotationY += RotateStep;
					break;
				case "RotateRight":
					mDranevikDesiredRotationY -= RotateStep;
					break;
				case "FullScreenButton":
					ToggleFullScreen();
					break;
				case "Next":
					// The sequence goes on screen by screen; after its last screen the avatar is saved.
					if (++mSeqIndex < mSeq.Length)
					{
						mRequestSequence = mSeq[mSeqIndex];
					}
					else
					{
						SaveAndExit();
					}
					break;
				default:
					// A category button of the bottom bar: its Data names the screen.
					mRequestSequence = (eCustomiseSequences)Enum.Parse(typeof(eCustomiseSequences), data);
					break;
			}
		}

		private void ToggleFullScreen()
		{
			mFullScreen = !mFullScreen;
			mTopBar.SetActive(!mFullScreen);
			mBotBar.SetActive(!mFullScreen);
			if (mActiveObj != null)
			{
				mActiveObj.SetActive(!mFullScreen);
			}
		}

		/// <summary>
		/// A tap on a wardrobe bar icon selects its body part.
		/// </summary>
		private void WardrobeBarCB(GameObject obj, string data)
		{
			Select(eCustomiseSequences.Wardrobe, int.Parse(data));
		}

		/// <summary>
		/// The Slots screen lists the profile's slots: a used one by its avatar's name, an empty
		/// one with emptySlotTexture; the active one is ticked.
		/// </summary>
		private void ListSlots()
		{
			Transform screenT = mScreens[(int)eCustomiseSequences.Slots].transform;
			DranevikProfile profile = Dranevik.Instance.GetProfile();
			for (int slot = 1; slot <= profile.GetProfileData().numSlots; ++slot)
			{
				Transform entryT = screenT.Find("Slot" + slot);
				if (entryT == null)
				{
					entryT = CreateFromPrefab(eCusPrefab.SlotEntry).transform;
					entryT.name = "Slot" + slot;
					entryT.parent = screenT;
					CustomButton button = entryT.GetComponent<CustomButton>();
					button.PressReleasedCallBack = SlotCB;
					button.Data = slot.ToString();
				}

				DranevikData data = profile.GetDranevikData(slot);
				entryT.Find("Icon").GetComponent<UITexture>().mainTexture = data == null ? emptySlotTexture : null;
				entryT.Find("Name").GetComponent<UILabel>().text = data == null ? string.Empty : data.dranevikName != string.Empty ? data.dranevikName : DranevikData.GetDefaultName(data.sex, slot);
				entryT.Find("Tick").gameObject.SetActive(slot == profile.GetActiveSlot());
			}
		}

		/// <summary>
		/// Picking a used slot makes it the active one and loads its avatar; picking an empty one
		/// starts a new avatar there through the creation sequence. Exit saves either.
		/// </summary>
		private void SlotCB(GameObject obj, string data)
		{
			int slot = int.Parse(data);
			DranevikProfile profile = Dranevik.Instance.GetProfile();
			if (slot == profile.GetActiveSlot())
			{
				return;
			}

			if (profile.GetDranevikData(slot) != null)
			{
				ChangeSlot(slot);
				return;
			}

			mNewSlot = slot;
			profile.CreateDranevikData(mNewSlot, Sex.Male, true);
			profile.GetProfileData().activeSlot = mNewSlot;
			mSeq = CreationSequence;
			mSeqIndex = 0;
			UpdateSelection((int)mSeq[0]);
		}

		/// <summary>
		/// As the wallpaper list switches slots: the profile is rebuilt around Dranevik's
		/// Shutdown with its settings and inventory, the slots are loaded, and the avatar of the
		/// new active slot is built.
		/// </summary>
		private void ChangeSlot(int slot)
		{
			DranevikProfile profile = Dranevik.Instance.GetProfile();
			ProfileData pd = new ProfileData(profile.GetProfileData());
			List<string> inventory = profile.GetInventory().Get();

			Dranevik.Instance.Shutdown();
			DranevikProfile newProfile = Dranevik.Instance.GetProfile();
			newProfile.SetSettingsData(profile.GetSettingsData());
			newProfile.SetInventoryData(profile.GetInventoryData());
			newProfile.GetInventory().Set(inventory);
			pd.activeSlot = slot;
			newProfile.SetProfileData(pd);

			DranevikData.dataLoadedEvent += SlotLoaded;
			for (int i = 1; i < pd.usedSlots.Length; ++i)
			{
				DranevikData.Load(DranevikProfile.PROFILE_BUCKET_SLOTS, pd.usedSlots[i] - '0');
			}
		}

		private void SlotLoaded()
		{
			DranevikData.dataLoadedEvent -= SlotLoaded;
			Dranevik.Instance.Init(CurrentData().sex);
			UpdateSelection((int)eCustomiseSequences.Slots);
			ListSlots();
		}

		/// <summary>
		/// Saves the slot's look (and the profile when the wallpaper or the active slot changed),
		/// hides the editor and asks for the home state.
		/// </summary>
		private void SaveAndExit()
		{
			DranevikProfile profile = Dranevik.Instance.GetProfile();
			ProfileData pd = profile.GetProfileData();

			savingAndExporting = new SavingAndExporting();
			savingAndExporting.Save(profile.GetDranevikData(false), profile.GetActiveSlot(), pd.wallpaper != mPrevBackground || pd.activeSlot != mProfileDataPrev.activeSlot);

			HideUI();
			mActive = false;

			mUIMan.CloseDranevikDoors(false);
			SingletonComponent<Manager>.Instance.sessionMan.RequestState = AppState.eHome;
		}
	}
}
