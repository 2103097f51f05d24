using System;
using DRANEVIK;
using UnityEngine;
using Xunit;

public class EditorTests
{
	public EditorTests()
	{
		TestApp.Reset();
	}

	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 900 && !done(); ++i)
		{
			EngineHost.Frame();
		}
		Assert.True(done());
	}

	static void Tap(string path)
	{
		GameObject go = GameObject.Find(path);
		go.SendMessage("OnPress", true);
		EngineHost.Frame();
		go.SendMessage("OnPress", false);
	}

	static bool AtHome()
	{
		return Manager.Instance && Manager.Instance.sessionMan.RequestState == AppState.eHome && GameObject.Find("CustomiseButton") != null;
	}

	// Job 19: from the home screen into the editor, a swipe picks the next chin, and Exit goes home
	// with the slot's saved look holding the new choice, and the tour's home card shown again.
	[Fact]
	public void SwipeThenExitSavesTheNewChoice()
	{
		Scenes.BuildFirst();
		RunUntil(AtHome);

		Tap("CustomiseButton");
		RunUntil(() => GameObject.Find("ChinScreen") != null);
		DranevikProfile profile = Dranevik.Instance.GetProfile();
		int chin = profile.GetDranevikData(false).selection[(int)eCustomiseSequences.Chin];
		Assert.Contains("Chin", UIScreen.Print());

		GameObject.Find("Customisation").SendMessage("OnSwipe", FingerGestures.SwipeDirection.Left);
		Assert.Contains(string.Format("{0} / 9", chin + 2), UIScreen.Print());

		Tap("Icon6_Exit");
		RunUntil(AtHome);
		Assert.Null(GameObject.Find("TopBar"));
		EngineHost.Frames(60);
		Assert.Contains(Localization.Get("ktut2"), UIScreen.Print());

		int slot = profile.GetActiveSlot();
		profile.SetDranevikData(new DranevikData(), DranevikData.CreateSlotName(slot));
		DranevikData.Load(DranevikProfile.PROFILE_BUCKET_SLOTS, slot);
		RunUntil(() => profile.GetDranevikData(false).selection[(int)eCustomiseSequences.Chin] == chin + 1);
	}

	// Job 23: the small widgets: toggle, pressed sprite, slot slide, face frame offset, item tags,
	// avatar part names and the asset-load failure event.
	[Fact]
	public void WidgetsShowTheirState()
	{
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
		EngineHost.Frame();
		slide.On();
		EngineHost.Frames(20);
		Assert.Equal(-100, slotGO.GetComponent<UISprite>().leftAnchor.absolute);
		Assert.True(slide.button1.activeSelf);

		FaceAnimCTRL face = new GameObject("Face").AddComponent<FaceAnimCTRL>();
		face.LeftEyeBrow_Anim_CTRL = new GameObject("BrowCtrl").transform;
		face.LeftEyeBrow_Anim_CTRL.localPosition = new Vector3(-0.03f, 0, 0);
		face.EyebrowLeft_Obj = new GameObject("Brow", typeof(Renderer));
		EngineHost.Frame();
		Assert.Equal(0.375f, face.EyebrowLeft_Obj.renderer.material.mainTextureOffset.x);

		ItemMetaData item = new GameObject("Item").AddComponent<ItemMetaData>();
		item.AddTag("Colour_Red");
		Assert.True(item.HasTag("Colour_Red"));
		Assert.False(item.HasTag("Colour_Blue"));

		Assert.Equal("Spectacles", new AvatarInfo().GetName(AvatarAssetType.Spectacles));

		ABInfo asset = new ABInfo();
		asset.assetID = "hat1";
		Assert.False(asset.CallFailedEvent());
		string failed = null;
		asset.assetLoadFailedEvent += id => failed = id;
		Assert.True(asset.CallFailedEvent());
		Assert.Equal("hat1", failed);
	}
}
