using System;
using System.IO;
using System.Reflection;
using DRANEVIK;
using UnityEngine;
using Xunit;

// The home screen (Interaction in state eHome): buttons, routing, drag and poses, screenshot,
// voice, help, the HUD's camera/gyro view and the banner.
public class HomeTests
{
	readonly string mDataDir;

	public HomeTests()
	{
		mDataDir = TestApp.Reset();
		FingerGestures.HostTouchCount = 0;
	}

	// From the first scene to the home screen, its buttons faded in.
	static void EnterHome()
	{
		Scenes.BuildFirst();
		for (int i = 0; i < 300 && GameObject.Find("CaptureButton") == null; i++)
		{
			EngineHost.Frame();
		}
		EngineHost.Frames(30);
	}

	static void Press(string name, bool pressed)
	{
		GameObject.Find(name).SendMessage("OnPress", pressed);
	}

	static void Tap(string name)
	{
		Press(name, true);
		EngineHost.Frame();
		Press(name, false);
	}

	static float AvatarYaw()
	{
		float y = Dranevik.Instance.transform.localEulerAngles.y;
		return y > 180.0f ? y - 360.0f : y;
	}

	// The buttons are laid out, a drag turns Dranevik and he eases back, a tap on him
	// poses (a second tap within 0.3 s is ignored), and the buttons route to the menus, the
	// profile and the editor; a menu's close button and the back key close it.
	[Fact]
	public void HomeScreenLaysOutButtonsRotatesPosesAndRoutes()
	{
		EnterHome();
		// The tour ends, so its highlight greys out no button; the welcome help is closed.
		TestApp.SwipeAway("TutorialNotification");
		Tap("Page1");
		Tap("Page2");
		UIManager uiMan = Manager.Instance.uiMan;
		string screen = UIScreen.Print();
		foreach (string sprite in new[] { "MessageButton", "CustomiseButton", "MenuButton", "CaptureButton", "GemButton", "VBuxButton" })
		{
			Assert.Contains(sprite, screen);
		}
		Assert.Equal(new Vector3(-uiMan.panelWidth / 2 + 116, uiMan.panelHeight / 2 - 90, 0), GameObject.Find("LeftMenuButton").transform.localPosition);

		// Turned by the drag, and easing back since the finger lifted.
		Program.Run(new StringReader("drag Interaction -100\n"));
		Assert.InRange(AvatarYaw(), 0.5f, 60.0f);
		EngineHost.Frames(60);
		Assert.Equal(0.0f, AvatarYaw(), 1);

		int poses = 0;
		DranevikIdle.poseCompletedEvent += () => poses++;
		Tap("FullscreenButton");
		Tap("FullscreenButton");
		EngineHost.Frames(90);
		Assert.Equal(1, poses);

		Tap("MessageButton");
		Assert.True(uiMan.CustomMenu1.IsActive());
		Assert.Equal(UIManager.eState.Home_Go, uiMan.mUIState);
		Tap("LeftMenuButton");
		Assert.True(uiMan.LeftMenu.IsActive());
		Assert.Equal("Home", uiMan.LeftMenu.title.text);
		Tap("LeftMenu/CloseButton");
		Assert.False(uiMan.LeftMenu.IsActive());
		Assert.Equal(UIManager.eState.Home_NoMenus, uiMan.mUIState);
		Tap("GemButton");
		Assert.True(uiMan.RightMenu.IsActive());
		Input.HostKeyUp = KeyCode.Escape;
		EngineHost.Frame();
		Assert.False(uiMan.RightMenu.IsActive());
		Tap("CustomiseButton");
		Assert.Equal(AppState.eCustomise, Manager.Instance.sessionMan.RequestState);
		Assert.Equal((int)CustomiseScene.eSelect, Manager.Instance.sessionMan.SubScene);
	}

	// A tap on the capture button flashes, saves a picture under the pictures folder and
	// shows the export pop-up; Close closes it; View opens the image; the next capture gets a new
	// name. The first is taken at the tour's first card: it is the tour's hit, and the next stage
	// names another button, which greys out no pop-up button.
	[Fact]
	public void CaptureTapSavesPictureWithNewNameAndViewsIt()
	{
		EnterHome();
		string folder = Path.Combine(mDataDir, "sdcard", "Pictures", "DranevikExported");

		Tap("CaptureButton");
		EngineHost.Frame();
		Assert.Equal(1.0f, GameObject.FindWithTag("ScreenFlashImage").GetComponent<UISprite>().alpha);
		EngineHost.Frames(20);
		Assert.True(File.Exists(Path.Combine(folder, "Dranevik.jpg")));
		Assert.Contains(folder + "/Dranevik.jpg", AndroidDevice.RefreshedGallery);
		Assert.Contains(Localization.Get("kDranevikExportTitle"), UIScreen.Print());
		Assert.Equal(2, NotificationsData.Instance.tutorialStage);
		Tap("Box/TwoButtons/Button1");
		EngineHost.Frames(5);
		Assert.DoesNotContain(Localization.Get("kDranevikExportTitle"), UIScreen.Print());
		Assert.Empty(AndroidDevice.ViewedImages);

		// Another first start, the tour swiped away at its first card.
		folder = Path.Combine(TestApp.Reset(), "sdcard", "Pictures", "DranevikExported");
		EnterHome();
		TestApp.SwipeAway("TutorialNotification");
		Tap("CaptureButton");
		EngineHost.Frames(20);
		Tap("Box/TwoButtons/Button2");
		EngineHost.Frames(60);
		Assert.Equal(new[] { "file://" + folder + "/Dranevik.jpg" }, AndroidDevice.ViewedImages.ToArray());
		Assert.DoesNotContain(Localization.Get("kDranevikExportTitle"), UIScreen.Print());

		Tap("CaptureButton");
		EngineHost.Frames(20);
		Assert.True(File.Exists(Path.Combine(folder, "Dranevik1.jpg")));
	}

	// Holding the capture button records; on release Dranevik plays it back at pitch 1.4
	// moving his mouth while the button is off, then the button comes back.
	[Fact]
	public void CaptureHoldRecordsThenTalksWithMouthAndButtonComesBack()
	{
		EnterHome();
		// The tour ends, so the button stays in force after a hold.
		TestApp.SwipeAway("TutorialNotification");
		GameObject button = GameObject.Find("CaptureButton");
		FaceAnimCTRL face = Dranevik.Instance.GetComponentInChildren<FaceAnimCTRL>();
		Transform mouth = face.Mouth_Anim_CTRL;

		Press("CaptureButton", true);
		EngineHost.Frames(60);
		Press("CaptureButton", false);
		EngineHost.Frames(10);
		Assert.False(button.GetComponent<BoxCollider>().enabled);

		// 0.5 s later the clip (2.3 s held) plays for 2.3 / 1.4 s with the mouth moving.
		EngineHost.Frames(20);
		Assert.Equal("Microphone", SingletonComponent<AudioManager>.Instance.LastClip.name);
		Assert.Equal(1.4f, SingletonComponent<AudioManager>.Instance.LastPitch);
		Assert.NotEqual(0, (int)(mouth.localPosition.x * -100));
		Assert.NotEqual(0f, face.Mouth_Obj.renderer.material.GetVector("_FrameOffset").x);
		Assert.False(button.GetComponent<BoxCollider>().enabled);

		EngineHost.Frames(60);
		Assert.Equal(0, (int)(mouth.localPosition.x * -100));
		Assert.True(button.GetComponent<BoxCollider>().enabled);
		Assert.False(File.Exists(Path.Combine(mDataDir, "sdcard", "Pictures", "DranevikExported", "Dranevik.jpg")));

		// A second hold leaves one permission handler, not one a press.
		Press("CaptureButton", true);
		EngineHost.Frames(60);
		Press("CaptureButton", false);
		Delegate handlers = (Delegate)typeof(MessageReceiver).GetField("recordPermissionDel", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Assert.Single(handlers.GetInvocationList());
	}

	// The home screen shows the initial overlay by itself the first time; the back key
	// (like a tap) closes each page, the last one closing the chain; the help button's overlay blocks dragging and
	// closes on a tap; the once-only topics are saved, so nothing shows after a restart.
	[Fact]
	public void HelpShowsInitialChainThenOverlayAndSavesOnceOnlyTopics()
	{
		EnterHome();
		Input.HostKeyUp = KeyCode.Escape;
		EngineHost.Frame();
		Assert.Null(GameObject.Find("Page1"));
		Assert.NotNull(GameObject.Find("Page2"));
		Input.HostKeyUp = KeyCode.Escape;
		EngineHost.Frame();
		Assert.DoesNotContain("HelpInitial", UIScreen.Print());
		Assert.Contains("HelpButton", UIScreen.Print());

		Tap("Help");
		Assert.NotNull(GameObject.Find("HelpOverlay"));
		FingerGestures.HostTouchCount = 1;
		GameObject.Find("Interaction").GetComponent<GesturesController>().OnDrag(new DragGesture { DeltaMove = new Vector2(-100, 0) });
		EngineHost.Frames(5);
		Assert.Equal(0.0f, AvatarYaw(), 1);
		Tap("HelpOverlay");
		Assert.Null(GameObject.Find("HelpOverlay"));

		TestApp.Restart(mDataDir);
		EnterHome();
		Assert.DoesNotContain("HelpInitial", UIScreen.Print());
		Assert.True(new DranevikSettings().Has(HelpTopics.ShownInteraction.ToString()));
	}

	static HudManager NewHud()
	{
		GameObject go = new GameObject("Hud");
		go.SetActive(false);
		HudManager hud = go.AddComponent<HudManager>();
		hud.camMaterial = new Material();
		hud.dummyParent = new GameObject("DummyParent");
		hud.dummyObject = new GameObject("Dummy");
		hud.cubeTrans = new GameObject("Cube").transform;
		hud.cubeTrans2 = new GameObject("Cube2").transform;
		hud.mainCam = new GameObject("MainCam").transform;
		hud.mainCam.position = new Vector3(0, 0, -10);
		hud.buttonTrans = new GameObject("SnapButton").transform;
		hud.label1 = new GameObject("Label").AddComponent<UILabel>();
		go.SetActive(true);
		EngineHost.Frames(3);
		return hud;
	}

	// The HUD shows the back camera feed, follows the gyro, and a snapshot writes a PNG
	// (the same file each time) and moves the button along. A device with one camera, held in
	// landscape right, shows that camera and keeps the gyro's turn.
	[Fact]
	public void HudShowsCameraFollowsGyroAndSnapsPng()
	{
		EnterHome();
		HudManager hud = NewHud();

		Assert.True(((WebCamTexture)hud.camMaterial.mainTexture).isPlaying);
		Assert.True(Input.gyro.enabled);
		Assert.Equal(180.0f, hud.cubeTrans2.eulerAngles.z, 1);

		hud.Snap();
		hud.Snap();
		byte[] png = File.ReadAllBytes(Path.Combine(mDataDir, "dranevik.png"));
		Assert.Equal(0x89, png[0]);
		Assert.Equal(80.0f, hud.buttonTrans.localPosition.x);

		WebCamTexture.HostCameraCount = 1;
		Screen.orientation = ScreenOrientation.LandscapeRight;
		HudManager one = NewHud();
		Assert.True(((WebCamTexture)one.camMaterial.mainTexture).isPlaying);
		Assert.Equal(1.0f, one.dummyObject.transform.localRotation.w, 3);
	}

	// The banner stays off, so the bottom row keeps its place (130 up, not 300).
	[Fact]
	public void BannerStaysOffAndBottomRowKeepsItsPlace()
	{
		EnterHome();
		UIManager uiMan = Manager.Instance.uiMan;
		Assert.Equal(-uiMan.panelHeight / 2 + 130, GameObject.Find("CaptureButton").transform.localPosition.y);
		Assert.Null(typeof(Interaction).GetField("bannerView", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
	}
}
