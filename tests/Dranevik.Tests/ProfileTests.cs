using System;
using System.IO;
using DRANEVIK;
using KiiCorp.Cloud.Storage;
using UnityEngine;
using Xunit;

// The profile: sign-in and profile load at the start, launch parameters, ProfileData, the daily
// gem gift, companion-app gem rewards, achievements and level, UserXP and the live wallpaper.
public class ProfileTests
{
	readonly string mDataDir;

	public ProfileTests()
	{
		mDataDir = TestApp.Reset();
	}

	// From the first scene until the home state, with the profile loaded.
	static void EnterHome()
	{
		Scenes.BuildFirst();
		for (int i = 0; i < 300 && SingletonComponent<LoadingManager>.Instance.State != LoadingState.AllLoaded; i++)
		{
			EngineHost.Frame();
		}
		EngineHost.Frames(10);
	}

	// A new start of the app on this device (same data folder, same cloud).
	void Restart()
	{
		TestApp.Restart(mDataDir);
		EnterHome();
	}

	static void Tap(GameObject go)
	{
		go.SendMessage("OnPress", true);
		EngineHost.Frame();
		go.SendMessage("OnPress", false);
	}

	static DranevikProfile Profile
	{
		get { return Dranevik.Instance.GetProfile(); }
	}

	// Puts a profile with only these keys in the device file, where the load looks first.
	static void StoreProfile(Action<SerialisedData> fill)
	{
		OfflineSerialisedData obj = new OfflineSerialisedData(ExternalData.GetCurrentUsername(), DranevikProfile.PROFILE_BUCKET_NAME, ProfileData.DATA_NAME);
		fill(obj);
		obj.SaveOffline();
	}

	// On the first start a new guest signs in, the default profile (male,
	// slot 1) is loaded, then the app goes home. With the cloud unreachable nobody is signed in:
	// the no-internet pop-up, whose OK tries again.
	[Fact]
	public void FirstStartSignsInANewGuestLoadsTheProfileAndGoesHome()
	{
		KiiServer.Unreachable = true;
		EnterHome();
		Assert.Contains(Localization.Get("kInternetRequired"), UIScreen.Print());
		Assert.Equal(LoadingState.Authenticating, SingletonComponent<LoadingManager>.Instance.State);

		KiiServer.Unreachable = false;
		Tap(GameObject.Find("Box/OneButton/Button1"));
		EngineHost.Frames(60);
		Assert.DoesNotContain(Localization.Get("kInternetRequired"), UIScreen.Print());

		Assert.Equal(AppState.eHome, Manager.Instance.sessionMan.RequestState);
		Assert.Equal(SceneType.Interaction, Manager.Instance.sceneMan.Scene);
		Assert.True(ExternalData.IsPseudoUser());
		Assert.False(Authenticating.OfflineMode);
		Assert.Equal(1, Profile.GetActiveSlot());
		Assert.Equal(Sex.Male, Profile.GetDranevikData().sex);
	}

	// A later start signs in with the stored account; with the cloud unreachable it goes on
	// offline with that account's stored profile.
	[Fact]
	public void RestartSignsInTheStoredAccountOrGoesOnOffline()
	{
		EnterHome();
		string user = ExternalData.GetCurrentUsername();
		Profile.GetProfileData().gems = 1234;
		Profile.Save(false, false);

		Restart();
		Assert.Equal(user, KiiUser.CurrentUser.Username);
		Assert.False(Authenticating.OfflineMode);
		Assert.Single(KiiUser.CurrentUser.Bucket("VME_Profile").Query(new KiiQuery(KiiClause.Equals("prof_gems", 1234))));

		KiiServer.Unreachable = true;
		Restart();
		Assert.True(Authenticating.OfflineMode);
		Assert.Null(KiiUser.CurrentUser);
		Assert.Equal(user, ExternalData.GetCurrentUsername());
		Assert.Equal(1234, Profile.GetProfileData().gems);
		Assert.Equal(AppState.eHome, Manager.Instance.sessionMan.RequestState);
	}

	// "ExportModel" for the active slot asks for the wallpaper state.
	[Fact]
	public void ExportModelLaunchForTheActiveSlotRequestsWallpaper()
	{
		EnterHome();
		AndroidDevice.LaunchParameters["Username"] = ExternalData.GetCurrentUsername();
		AndroidDevice.LaunchParameters["Slot"] = "1";
		AndroidDevice.LaunchParameters["Command"] = "ExportModel";

		GameObject.Find("MessageReceiver").SendMessage("NewActivityLaunched", "penis");

		Assert.Equal(AppState.eWallpaper, Manager.Instance.sessionMan.RequestState);
		Assert.Equal("com.DRANEVIK.VMV", ApplicationParametersManager.GoBackToAppTarget);
	}

	// A stored profile with keys missing loads with the defaults; an unreadable one is
	// hard-reset to a male slot 1, which replaces it in the store.
	[Fact]
	public void ProfileMissingKeysGetsDefaultsAndACorruptOneIsHardReset()
	{
		EnterHome();
		ProfileData.hardResetAccount = false;
		Profile.GetProfileData().gems = 7;
		StoreProfile(obj => { obj["prof_wallpaper"] = 3; });

		ProfileData.Load(DranevikProfile.PROFILE_BUCKET_NAME);
		Assert.False(ProfileData.hardResetAccount);
		Assert.Equal(ProfileData.Default_Gems, Profile.GetProfileData().gems);
		Assert.Equal(3, Profile.GetProfileData().wallpaper);
		Assert.Equal("X", Profile.GetProfileData().usedSlots);

		Profile.CreateDranevikData(2, Sex.Female, true);
		Profile.GetProfileData().activeSlot = 2;
		StoreProfile(obj => { obj["prof_gems"] = "lots"; });

		ProfileData.Load(DranevikProfile.PROFILE_BUCKET_NAME);
		Assert.True(ProfileData.hardResetAccount);
		Assert.Equal(1, Profile.GetActiveSlot());
		Assert.Equal(Sex.Male, Profile.GetDranevikData().sex);
		ProfileData stored = new ProfileData();
		ProfileData.Load(stored, ok => { });
		Assert.Equal(1, stored.activeSlot);
	}

	// An unreadable stored profile met offline (no signed-in user) is still hard-reset, and the
	// start goes on home.
	[Fact]
	public void CorruptProfileOfflineIsHardResetAndTheStartGoesOn()
	{
		EnterHome();
		StoreProfile(obj => { obj["prof_gems"] = "lots"; });
		KiiServer.Unreachable = true;

		Restart();
		Assert.True(Authenticating.OfflineMode);
		Assert.Equal(1, Profile.GetActiveSlot());
		Assert.Equal(AppState.eHome, Manager.Instance.sessionMan.RequestState);
	}

	// The daily gift's size, as the server holds it.
	static void SaveGiftInfo()
	{
		KiiObject info = Kii.Bucket("VME_Gem_Gift_Info_DEV").NewKiiObject();
		info["DefaultReward"] = 10;
		info.Save((obj, e) => { });
	}

	// The HUD's gem button opens the profile menu, whose gift loads and is available; it
	// is claimed once (gems added, the HUD shows them), then not available; offline the menu
	// shows "not signed in".
	[Fact]
	public void GemGiftIsClaimedOnceAndOfflineShowsNotSignedIn()
	{
		EnterHome();
		SaveGiftInfo();
		// The tour ends, so its highlight greys out no button.
		TestApp.SwipeAway("TutorialNotification");
		int gems = Profile.GetProfileData().gems;

		Tap(GameObject.Find("GemButton"));
		UILabel foot = GameObject.Find("GiftItem/FootLabel").GetComponent<UILabel>();
		Assert.Equal("Available", foot.text);
		Assert.Equal("10", GameObject.Find("GiftItem/HeaderLabel").GetComponent<UILabel>().text);

		Tap(GameObject.Find("GiftItem/Icon"));
		Assert.Equal("Come back tomorrow", foot.text);
		Assert.Equal(gems + 10, Profile.GetProfileData().gems);
		Assert.False(Profile.GiftAvailable());
		Assert.Equal((gems + 10).ToString(), GameObject.Find("GemButton/Gems").GetComponent<UILabel>().text);

		KiiUser.LogOut();
		Tap(GameObject.Find("RightMenu/CloseButton"));
		Tap(GameObject.Find("GemButton"));
		Assert.Equal("Not signed in", foot.text);
	}

	// A claim that the stored profile says was already made today (e.g. on another device) shows
	// the once-a-day pop-up and leaves the gift not available.
	[Fact]
	public void GemGiftClaimedElsewhereShowsOnceADayPopUp()
	{
		EnterHome();
		SaveGiftInfo();
		// The tour ends, so its highlight greys out no button.
		TestApp.SwipeAway("TutorialNotification");
		ExternalData.SaveObjectData(DranevikProfile.PROFILE_BUCKET_NAME, ProfileData.DATA_NAME, obj => { obj["prof_last_gem_gift"] = GemGift.TodaysDate(); }, null, true);
		int gems = Profile.GetProfileData().gems;

		Tap(GameObject.Find("GemButton"));
		Tap(GameObject.Find("GiftItem/Icon"));
		EngineHost.Frames(2);

		Assert.Contains("You have already collected today's free gems.", UIScreen.Print());
		Assert.Equal("Come back tomorrow", GameObject.Find("GiftItem/FootLabel").GetComponent<UILabel>().text);
		Assert.Equal(gems, Profile.GetProfileData().gems);
	}

	// A cash-in with the cloud unreachable fails: unlocked, the reward kept, the profile on the
	// device as it was. One with nobody listening for the reward data unlocks and saves the zeroed count.
	[Fact]
	public void GemRewardsCashInWithoutListenersUnlocksAndSaves()
	{
		EnterHome();
		SingletonComponent<AccountManager>.Instance.SaveObjectData(ExternalData.GetCurrentUsername(), "VME_Profile", "VME_OBJ_GEM_REWARD",
			d => { d.Set("CreatorGems", 5); }, null, true);
		GemRewardsHandler rewards = GemRewardsHandler.Instance;
		rewards.Load();
		string file = OfflineSerialisedData.GetFilename(ExternalData.GetCurrentUsername(), DranevikProfile.PROFILE_BUCKET_NAME, ProfileData.DATA_NAME);
		string device = File.ReadAllText(file);
		int gems = Profile.GetProfileData().gems;

		KiiServer.Unreachable = true;
		rewards.CashInGems(1);
		Assert.False(rewards.Locked);
		Assert.Equal(5, rewards.GetReward(1));
		Assert.Equal(gems, Profile.GetProfileData().gems);
		Assert.Equal(device, File.ReadAllText(file));

		KiiServer.Unreachable = false;
		rewards.CashInGems(1);

		Assert.False(rewards.Locked);
		rewards.Load();
		Assert.Equal(0, rewards.GetReward(1));
	}

	// The profile menu (the HUD's gem button) shows the level labels and the achievement
	// list loaded with the profile; an achievement got shows the hand-in button and is saved.
	[Fact]
	public void AchievementGotIsSavedAndReadBack()
	{
		EnterHome();
		Tap(GameObject.Find("GemButton"));
		string screen = UIScreen.Print();
		Assert.Contains("Level 1", screen);
		Assert.Contains("0 / 100 XP", screen);
		Assert.Contains("First pose", screen);
		Assert.Contains("20 XP", screen);
		Assert.Contains("Incomplete", screen);

		ProfileLevelDisplay.Instance.GotAchievement("kFirstPose");
		Assert.Contains("Completed", UIScreen.Print());
		Assert.True(GameObject.Find("ProfileLevel/HandInButton").activeSelf);

		string stored = null;
		ExternalData.LoadObjectData(DranevikProfile.PROFILE_BUCKET_NAME, ProfileLevelDisplay.DATA_NAME, obj => { stored = obj.GetString("kFirstPose"); }, null, false, true);
		Assert.Equal("Completed", stored);
	}

	// UserXP as written: its Start leaves the level-up check off.
	[Fact]
	public void UserXpStartLeavesTheLevelUpCheckOff()
	{
		LevelPercent.CheckLevelUpCB = null;
		new GameObject("UserXP").AddComponent<UserXP>();
		EngineHost.Frames(2);

		Assert.Null(LevelPercent.CheckLevelUpCB);
	}

	// The app launched to export the active slot, as the video app does: the slot list shows.
	static Transform LaunchExport()
	{
		AndroidDevice.LaunchParameters["Username"] = ExternalData.GetCurrentUsername();
		AndroidDevice.LaunchParameters["Slot"] = "1";
		AndroidDevice.LaunchParameters["Command"] = "ExportModel";
		GameObject.Find("MessageReceiver").SendMessage("NewActivityLaunched", "penis");
		EngineHost.Frames(30);
		return GameObject.Find("WallpaperSelection/List").transform;
	}

	// The slot list; selecting a slot whose exported model exists copies it to LWP.bin
	// and ticks the entry; the LWP button launches the wallpaper app; the back key goes home.
	// Selecting the active slot exports its avatar to its model file and LWP.bin, launches the
	// video app that asked and goes home. The tour's first card stays up: this screen is out of the tour.
	[Fact]
	public void WallpaperSelectingASlotWritesLwpBin()
	{
		EnterHome();
		Profile.CreateDranevikData(2, Sex.Female, true);
		string lwp = CallNative.GetFilesDir() + "/LWP.bin";
		Directory.CreateDirectory(Path.GetDirectoryName(OfflineSerialisedData.modelFilename(2)));
		File.WriteAllBytes(OfflineSerialisedData.modelFilename(2), new byte[] { 1, 2, 3 });

		Transform list = LaunchExport();
		Assert.Equal(2, list.childCount);
		Assert.Equal("Female 2", list.GetChild(1).GetChild(1).GetComponent<UILabel>().text);

		Tap(list.GetChild(1).gameObject);
		Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(lwp));
		Assert.True(list.GetChild(1).GetChild(2).gameObject.activeSelf);
		Assert.Equal(1, Profile.GetActiveSlot());

		Tap(GameObject.Find("WallpaperSelection/LWPButton"));
		Assert.Contains("com.DRANEVIK.LWP", AndroidDevice.LaunchedApps);
		Assert.Equal(1, NotificationsData.Instance.tutorialStage);

		Input.HostKeyUp = KeyCode.Escape;
		EngineHost.Frames(30);
		Assert.Equal(AppState.eHome, Manager.Instance.sessionMan.RequestState);
		Assert.NotNull(GameObject.Find("CaptureButton"));

		Tap(LaunchExport().GetChild(0).gameObject);
		EngineHost.Frames(30);
		Assert.Equal(File.ReadAllBytes(OfflineSerialisedData.modelFilename(1)), File.ReadAllBytes(lwp));
		Assert.False(WallpaperSelectionDisplay.ExportToLiveWallpaper);
		Assert.False(Manager.Instance.uiMan.IsBusy());
		Assert.Contains("com.DRANEVIK.VMV", AndroidDevice.LaunchedApps);
		Assert.NotNull(GameObject.Find("CaptureButton"));
	}
}
