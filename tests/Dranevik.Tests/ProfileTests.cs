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

	// Job 1 (second half): on the first start a new guest signs in, the default profile (male,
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

	// Job 2: "ExportModel" for the active slot asks for the wallpaper state.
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

	// Job 5: a stored profile with keys missing loads with the defaults; an unreadable one is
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

	// Job 8: the gift loads, is available, is claimed once (gems added), then not available;
	// offline it shows "not signed in".
	[Fact]
	public void GemGiftIsClaimedOnceAndOfflineShowsNotSignedIn()
	{
		EnterHome();
		KiiObject info = Kii.Bucket("VME_Gem_Gift_Info_DEV").NewKiiObject();
		info["DefaultReward"] = 10;
		info.Save((obj, e) => { });
		int gems = Profile.GetProfileData().gems;

		GameObject gift = UnityEngine.Object.Instantiate(Resources.Load("GemGift")) as GameObject;
		gift.GetComponent<GemGift>().Init();
		UILabel foot = gift.transform.FindChild("FootLabel").GetComponent<UILabel>();
		Assert.Equal("Available", foot.text);
		Assert.Equal("10", gift.transform.FindChild("HeaderLabel").GetComponent<UILabel>().text);

		Tap(gift.transform.FindChild("Icon").gameObject);
		Assert.Equal("Come back tomorrow", foot.text);
		Assert.Equal(gems + 10, Profile.GetProfileData().gems);
		Assert.False(Profile.GiftAvailable());

		KiiUser.LogOut();
		GameObject offline = UnityEngine.Object.Instantiate(Resources.Load("GemGift")) as GameObject;
		offline.GetComponent<GemGift>().Init();
		Assert.Equal("Not signed in", offline.transform.FindChild("FootLabel").GetComponent<UILabel>().text);
	}

	// A claim that the stored profile says was already made today (e.g. on another device) shows
	// the once-a-day pop-up and leaves the gift not available.
	[Fact]
	public void GemGiftClaimedElsewhereShowsOnceADayPopUp()
	{
		EnterHome();
		KiiObject info = Kii.Bucket("VME_Gem_Gift_Info_DEV").NewKiiObject();
		info["DefaultReward"] = 10;
		info.Save((obj, e) => { });
		ExternalData.SaveObjectData(DranevikProfile.PROFILE_BUCKET_NAME, ProfileData.DATA_NAME, obj => { obj["prof_last_gem_gift"] = GemGift.TodaysDate(); }, null, true);
		int gems = Profile.GetProfileData().gems;

		GameObject gift = UnityEngine.Object.Instantiate(Resources.Load("GemGift")) as GameObject;
		gift.GetComponent<GemGift>().Init();
		Tap(gift.transform.FindChild("Icon").gameObject);
		EngineHost.Frames(2);

		Assert.Contains("You have already collected today's free gems.", UIScreen.Print());
		Assert.Equal("Come back tomorrow", gift.transform.FindChild("FootLabel").GetComponent<UILabel>().text);
		Assert.Equal(gems, Profile.GetProfileData().gems);
	}

	// Job 9: two apps' rewards; the second cash-in, asked for while the first holds the lock,
	// waits and runs after it.
	[Fact]
	public void GemRewardsCashInOneAppWhileASecondRequestWaits()
	{
		EnterHome();
		SingletonComponent<AccountManager>.Instance.SaveObjectData(ExternalData.GetCurrentUsername(), "VME_Profile", "VME_OBJ_GEM_REWARD",
			d => { d.Set("CreatorGems", 5); d.Set("VideoGems", 7); }, null, true);
		GemRewardsHandler rewards = GemRewardsHandler.Instance;
		rewards.Load();
		Assert.Equal("You earned 5 gems in Creator, 7 gems in Video, tap to collect them!", rewards.GetDisplayString());
		GameObject hud = new GameObject("Gems");
		hud.AddComponent<DisplayGemBux>().gemsLabel = hud.AddComponent<UILabel>();
		int gems = Profile.GetProfileData().gems;

		bool asked = false;
		Action second = () => { if (!asked) { asked = true; rewards.CashInGems(2); } };
		GemRewardsHandler.dataLoadedEvent += second;
		try
		{
			rewards.CashInGems(1);
		}
		finally
		{
			GemRewardsHandler.dataLoadedEvent -= second;
		}

		Assert.Equal(gems + 12, Profile.GetProfileData().gems);
		Assert.Equal(0, rewards.GetDisplayReward());
		Assert.False(rewards.Locked);
		Assert.Equal((gems + 12).ToString(), hud.GetComponent<UILabel>().text);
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
		GameObject hud = new GameObject("Gems");
		hud.AddComponent<DisplayGemBux>().gemsLabel = hud.AddComponent<UILabel>();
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

	// Job 12: the list and level labels load with the profile; an achievement got is saved and
	// read back.
	[Fact]
	public void AchievementGotIsSavedAndReadBack()
	{
		EnterHome();
		GameObject screen = new GameObject("ProfileLevel");
		ProfileLevelDisplay display = screen.AddComponent<ProfileLevelDisplay>();
		display.levelLabel = new GameObject("Level").AddComponent<UILabel>();
		display.xpLabel = new GameObject("Xp").AddComponent<UILabel>();
		display.gemRewardLabel = new GameObject("GemReward").AddComponent<UILabel>();
		display.xpSlider = new GameObject("XpSlider").AddComponent<UISlider>();
		display.grid = new GameObject("Grid").AddComponent<UIGrid>();
		display.handinButton = new GameObject("HandIn");
		display.achievementItemPrefab = Resources.Load("AchievementItem") as GameObject;
		ProfileLevelDisplay.Achievement first = new ProfileLevelDisplay.Achievement();
		first.kName = "kFirstPose";
		first.xpReward = 20;
		display.achievements = new ProfileLevelDisplay.Achievement[] { first };

		ProfileData.Load(DranevikProfile.PROFILE_BUCKET_NAME);
		Assert.Equal("Level 1", display.levelLabel.text);
		Assert.Equal("0 / 100 XP", display.xpLabel.text);
		Transform item = display.grid.transform.GetChild(0);
		Assert.Equal("Incomplete", item.GetChild(3).GetComponent<UILabel>().text);
		Assert.Equal("20 XP", item.GetChild(4).GetComponent<UILabel>().text);

		display.GotAchievement("kFirstPose");
		Assert.Equal("Completed", item.GetChild(3).GetComponent<UILabel>().text);
		Assert.True(display.handinButton.activeSelf);

		string stored = null;
		ExternalData.LoadObjectData(DranevikProfile.PROFILE_BUCKET_NAME, ProfileLevelDisplay.DATA_NAME, obj => { stored = obj.GetString("kFirstPose"); }, null, false, true);
		Assert.Equal("Completed", stored);
	}

	// Job 13: UserXP as written: its Start leaves the level-up check off.
	[Fact]
	public void UserXpStartLeavesTheLevelUpCheckOff()
	{
		LevelPercent.CheckLevelUpCB = null;
		new GameObject("UserXP").AddComponent<UserXP>();
		EngineHost.Frames(2);

		Assert.Null(LevelPercent.CheckLevelUpCB);
	}

	// Job 20: the slot list; selecting a slot whose exported model exists copies it to LWP.bin
	// and ticks the entry; the LWP button launches the wallpaper app.
	[Fact]
	public void WallpaperSelectingASlotWithAModelWritesLwpBin()
	{
		EnterHome();
		Profile.CreateDranevikData(2, Sex.Female, true);
		string models = OfflineSerialisedData.rootDirectory + ExternalData.GetCurrentUsername() + "/__Models/";
		Directory.CreateDirectory(models);
		File.WriteAllBytes(models + "Model2.bin", new byte[] { 1, 2, 3 });

		Scenes.BuildWallpaper();
		GameObject list = GameObject.Find("WallpaperSelection/List");
		Assert.Equal(2, list.transform.childCount);
		Assert.Equal("Female 2", list.transform.GetChild(1).GetChild(1).GetComponent<UILabel>().text);

		Tap(list.transform.GetChild(1).gameObject);
		Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(CallNative.GetFilesDir() + "/LWP.bin"));
		Assert.True(list.transform.GetChild(1).GetChild(2).gameObject.activeSelf);
		Assert.Equal(1, Profile.GetActiveSlot());

		Tap(GameObject.Find("WallpaperSelection/LWPButton"));
		Assert.Contains("com.DRANEVIK.LWP", AndroidDevice.LaunchedApps);
	}
}
