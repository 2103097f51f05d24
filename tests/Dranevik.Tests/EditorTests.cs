/*
 * Drives the avatar editor end to end. Each test resets the app, builds the first scene, steps
 * host frames until the home screen is up, then taps and swipes by sending messages to named
 * objects. It checks the screen text, the profile in memory and the profile read back from
 * storage. The helpers pair each action with RunUntil, which steps frames until a condition holds.
 * The last test builds its widgets by hand on a bare Manager instead of going through the scenes.
 */
using System;
using DRANEVIK;
using UnityEngine;
using Xunit;

public class EditorTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts from a freshly reset app and
	/// data folder.
	/// </summary>
	public EditorTests()
	{
		TestApp.Reset();
	}

	/// <summary>
	/// Steps at most 900 frames and stops as soon as done returns true; the closing assert turns a
	/// transition that never finishes into a failed test rather than a hang.
	/// </summary>
	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 900 && !done(); ++i)
		{
			EngineHost.Frame();
		}
		Assert.True(done());
	}

	/// <summary>
	/// The frame between press and release lets components that react to the press run one update
	/// before they see the release.
	/// </summary>
	static void Tap(string path)
	{
		GameObject go = GameObject.Find(path);
		go.SendMessage("OnPress", true);
		EngineHost.Frame();
		go.SendMessage("OnPress", false);
	}

	static bool AtHome()
	{
		// The request state can be eHome before the screen is built, so home also needs the
		// CustomiseButton to exist.
		return Manager.Instance && Manager.Instance.sessionMan.RequestState == AppState.eHome && GameObject.Find("CustomiseButton") != null;
	}

	static void Swipe(FingerGestures.SwipeDirection direction)
	{
		// Whichever editor screen is showing takes its swipes through the Customisation object.
		GameObject.Find("Customisation").SendMessage("OnSwipe", direction);
	}

	// From the first scene into the editor (on the chin screen).
	static DranevikProfile EnterEditor(Action<DranevikProfile> atHome = null)
	{
		Scenes.BuildFirst();
		RunUntil(AtHome);
		// Runs on the home screen before the editor opens, so anything changed here is what the
		// editor loads.
		if (atHome != null)
		{
			atHome(Dranevik.Instance.GetProfile());
		}
		Tap("CustomiseButton");
		RunUntil(() => GameObject.Find("ChinScreen") != null);
		return Dranevik.Instance.GetProfile();
	}

	static void Show(string icon, string screen)
	{
		Tap(icon);
		RunUntil(() => GameObject.Find(screen) != null);
	}

	static ProfileData StoredProfile()
	{
		// Loads into a fresh ProfileData with the result callback ignored, so asserts see what
		// storage holds and not the live profile.
		ProfileData stored = new ProfileData();
		ProfileData.Load(stored, ok => { });
		return stored;
	}

	// From the home screen into the editor, a swipe picks the next chin, and Exit goes home
	// with the slot's saved look holding the new choice, and the tour's home card shown again.
	[Fact]
	public void SwipeThenExitSavesTheNewChoice()
	{
		Scenes.BuildFirst();
		RunUntil(AtHome);

		Tap("CustomiseButton");
		RunUntil(() => GameObject.Find("ChinScreen") != null);
		DranevikProfile profile = Dranevik.Instance.GetProfile();
		// The counter shows index plus one, so after one swipe left a chin of 0 reads "2 / 9",
		// which is chin + 2.
		int chin = profile.GetDranevikData(false).selection[(int)eCustomiseSequences.Chin];
		Assert.Contains("Chin", UIScreen.Print());

		GameObject.Find("Customisation").SendMessage("OnSwipe", FingerGestures.SwipeDirection.Left);
		Assert.Contains(string.Format("{0} / 9", chin + 2), UIScreen.Print());

		Tap("Icon6_Exit");
		RunUntil(AtHome);
		Assert.Null(GameObject.Find("TopBar"));
		// After 60 more frames, the tour's home card text ktut2 is expected back on screen.
		EngineHost.Frames(60);
		Assert.Contains(Localization.Get("ktut2"), UIScreen.Print());

		int slot = profile.GetActiveSlot();
		// Blanks the slot in memory and then reloads it from storage, so the wait passes only if
		// Exit saved the chin as chin + 1.
		profile.SetDranevikData(new DranevikData(), DranevikData.CreateSlotName(slot));
		DranevikData.Load(DranevikProfile.PROFILE_BUCKET_SLOTS, slot);
		RunUntil(() => profile.GetDranevikData(false).selection[(int)eCustomiseSequences.Chin] == chin + 1);
	}

	// With the tour ended, the next background shows behind the avatar, the wardrobe bar's Feet
	// selects the feet, and Exit saves the background as the profile's wallpaper; leaving without
	// Exit (a launch to export the wallpaper) puts the background back.
	[Fact]
	public void BackgroundAndWardrobeAreSavedOnExitOrRestored()
	{
		// The tour is swiped away on the home screen, before the editor opens.
		DranevikProfile profile = EnterEditor(atHome => TestApp.SwipeAway("TutorialNotification"));
		Show("Icon3_Background", "BackGroundScreen");
		Swipe(FingerGestures.SwipeDirection.Left);
		Assert.Equal("Park", GameObject.Find("BackGroundScreen/Label").GetComponent<UILabel>().text);
		Assert.Equal("BG_Park", BackGround.Instance.GetUITexture().mainTexture.name);

		Show("Icon2_Wardrobe", "Icon5_Feet");
		Tap("Icon5_Feet");
		Assert.Equal("Feet", GameObject.Find("WardrobeScreen/Label").GetComponent<UILabel>().text);

		Tap("Icon6_Exit");
		RunUntil(AtHome);
		// One swipe left picked Park, which is stored as wallpaper index 1.
		Assert.Equal(1, StoredProfile().wallpaper);

		Show("CustomiseButton", "ChinScreen");
		Show("Icon3_Background", "BackGroundScreen");
		Swipe(FingerGestures.SwipeDirection.Left);
		// The parameters are set before the message so its handler sees an export command for the
		// current user's slot 1; this leaves the editor without Exit.
		AndroidDevice.LaunchParameters["Username"] = ExternalData.GetCurrentUsername();
		AndroidDevice.LaunchParameters["Slot"] = "1";
		AndroidDevice.LaunchParameters["Command"] = "ExportModel";
		GameObject.Find("MessageReceiver").SendMessage("NewActivityLaunched", "penis");
		RunUntil(() => GameObject.Find("WallpaperSelection") != null);

		// The second background choice was never saved, so the wallpaper stays 1 and Park comes
		// back as the backdrop.
		Assert.Equal(1, profile.GetProfileData().wallpaper);
		Assert.Equal("BG_Park", BackGround.Instance.GetUITexture().mainTexture.name);
	}

	// The Slots screen lists the profile's three slots; picking the used slot 2 loads its avatar,
	// picking the empty slot 3 starts a new avatar through the creation sequence (Start, then
	// the sex), and Exit saves it as the active slot.
	[Fact]
	public void SlotsSwitchOrStartANewAvatarSavedOnExit()
	{
		DranevikProfile profile = EnterEditor(atHome =>
		{
			// Three slots with a saved female avatar in slot 2 give the Slots screen one used slot
			// and an empty slot 3.
			atHome.GetProfileData().numSlots = 3;
			atHome.CreateDranevikData(2, Sex.Female, true);
			atHome.GetDranevikData(2).Save(DranevikProfile.PROFILE_BUCKET_SLOTS, DranevikData.CreateSlotName(2));
		});
		Show("Icon5_Slots", "Slot3");
		Assert.Equal("Female 2", GameObject.Find("Slot2/Name").GetComponent<UILabel>().text);
		Assert.Equal("EmptySlot", GameObject.Find("Slot3/Icon").GetComponent<UITexture>().mainTexture.name);

		Tap("Slot2");
		// The profile is fetched again after the tap, so the asserts check the profile Dranevik
		// holds now.
		profile = Dranevik.Instance.GetProfile();
		Assert.Equal(2, profile.GetActiveSlot());
		Assert.Equal(Sex.Female, profile.GetDranevikData(false).sex);
		Assert.NotNull(GameObject.Find("Slot2/Tick"));

		Tap("Slot3");
		RunUntil(() => GameObject.Find("StartScreen/Next") != null);
		Tap("StartScreen/Next");
		RunUntil(() => GameObject.Find("SexScreen") != null);
		// A swipe left on the sex screen gives the new slot 3 a female avatar.
		Swipe(FingerGestures.SwipeDirection.Left);
		Assert.Equal(Sex.Female, profile.GetDranevikData(3).sex);

		Tap("Icon6_Exit");
		RunUntil(AtHome);
		// Each StoredProfile call loads afresh from storage.
		Assert.Equal(3, StoredProfile().activeSlot);
		Assert.Equal("X123", StoredProfile().usedSlots);
	}

	// The small widgets: toggle, pressed sprite, slot slide, face frame offset, item tags,
	// avatar part names and the asset-load failure event.
	[Fact]
	public void WidgetsShowTheirState()
	{
		// The widgets below are made with a Manager present, created bare rather than through the
		// scenes.
		new GameObject("Manager").AddComponent<Manager>();

		GameObject toggleGO = new GameObject("Toggle");
		Transform front = new GameObject("ToggleFront").transform;
		front.parent = toggleGO.transform;
		OptionToggle toggle = toggleGO.AddComponent<OptionToggle>();
		bool toggled = false;
		toggle.mToggleCB = (obj, on) => toggled = on;
		toggleGO.SendMessage("OnPress", true);
		toggleGO.SendMessage("OnPress", false);
		Assert.True(toggle.On && toggled);
		// One press and release turns the toggle on, passes true to its callback and moves its
		// front child to x 30.
		Assert.Equal(30f, front.localPosition.x);

		GameObject pressGO = new GameObject("Press", typeof(UISprite));
		SpriteAnimator press = pressGO.AddComponent<SpriteAnimator>();
		press.onSprite = "Down";
		press.offSprite = "Up";
		pressGO.SendMessage("OnPress", true);
		Assert.Equal("Down", pressGO.GetComponent<UISprite>().spriteName);

		GameObject slotGO = new GameObject("Slot", typeof(UISprite));
		SlotScreenAnimator slide = slotGO.AddComponent<SlotScreenAnimator>();
		slide.animDistance = 100;
		slide.animTime = 0.5f;
		slide.button1 = new GameObject("B1");
		slide.button2 = new GameObject("B2");
		slide.button1.SetActive(false);
		// One frame runs before On; after On the slide ends with the left anchor at minus
		// animDistance and the hidden button1 shown.
		EngineHost.Frame();
		slide.On();
		EngineHost.Frames(20);
		Assert.Equal(-100, slotGO.GetComponent<UISprite>().leftAnchor.absolute);
		Assert.True(slide.button1.activeSelf);

		FaceAnimCTRL face = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Dranevik"))).GetComponentInChildren<FaceAnimCTRL>();
		face.LeftEyeBrow_Anim_CTRL.localPosition = new Vector3(-0.03f, 0, 0);
		face.RightEye_Anim_CTRL.localPosition = new Vector3(-0.025f, 0, 0);
		// One frame maps the control offsets to texture frames: an eyebrow at -0.03 gives offset x
		// 0.375, and an eye at -0.025 gives _FrameOffset x 0.25.
		EngineHost.Frame();
		Assert.Equal(0.375f, face.EyebrowLeft_Obj.renderer.material.mainTextureOffset.x);
		Assert.Equal(0.25f, face.EyeRight_Obj.renderer.material.GetVector("_FrameOffset").x);

		ItemMetaData item = new GameObject("Item").AddComponent<ItemMetaData>();
		item.AddTag("Colour_Red");
		Assert.True(item.HasTag("Colour_Red"));
		Assert.False(item.HasTag("Colour_Blue"));

		Assert.Equal("Spectacles", new AvatarInfo().GetName(AvatarAssetType.Spectacles));

		ABInfo asset = new ABInfo();
		asset.assetID = "hat1";
		// With no handler subscribed, CallFailedEvent returns false; once one is added, it returns
		// true and passes the asset's ID.
		Assert.False(asset.CallFailedEvent());
		string failed = null;
		asset.assetLoadFailedEvent += id => failed = id;
		Assert.True(asset.CallFailedEvent());
		Assert.Equal("hat1", failed);
	}
}
