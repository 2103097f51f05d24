using System.IO;
using DRANEVIK;
using UnityEngine;
using Xunit;

public class CoreTests
{
	public CoreTests()
	{
		TestApp.Reset();
	}

	static void Tap(string path)
	{
		GameObject go = GameObject.Find(path);
		go.SendMessage("OnPress", true);
		go.SendMessage("OnPress", false);
	}

	// Storage denied -> the two-button pop-up; OK asks again (denied again -> the pop-up
	// again); once the user grants it on the device, OK gets it, the pop-up goes and home shows.
	[Fact]
	public void StartWithStorageDeniedShowsPopUpAndOkAsksAgainUntilGranted()
	{
		AndroidDevice.DeniedPermissions.Add(CallNative.Permission.WriteStorage);
		Scenes.BuildFirst();
		EngineHost.Frames(3);

		string screen = UIScreen.Print();
		Assert.Contains(Localization.Get("kNoPermissions"), screen);
		Assert.Contains(Localization.Get("kStorage"), screen);
		Assert.Contains("OK", screen);
		Assert.Contains("Cancel", screen);
		Assert.Equal(AppState.eNoState, Manager.Instance.sessionMan.RequestState);

		Tap("Box/TwoButtons/Button1");
		EngineHost.Frames(3);
		Assert.Contains(Localization.Get("kStorage"), UIScreen.Print());
		Assert.Equal(AppState.eNoState, Manager.Instance.sessionMan.RequestState);

		Program.Run(new StringReader("grant WriteStorage\ntap Box/TwoButtons/Button1\nframes 120\n"));
		Assert.DoesNotContain(Localization.Get("kStorage"), UIScreen.Print());
		Assert.Contains("CaptureButton", UIScreen.Print());
		Assert.Equal(AppState.eHome, Manager.Instance.sessionMan.RequestState);
	}

	[Fact]
	public void StoragePopUpButton2Quits()
	{
		AndroidDevice.DeniedPermissions.Add(CallNative.Permission.WRITE_EXTERNAL_STORAGE);
		Scenes.BuildFirst();
		EngineHost.Frames(3);

		Tap("Box/TwoButtons/Button2");
		Assert.True(EngineHost.QuitRequested);
	}

	// In place at once with the backdrop fade at 0 (slide off as written), button text,
	// disabled buttons, icon, an added sprite with its spacing, then the time-out closes it.
	[Fact]
	public void PopUpShowsTextStateIconSpriteAndTimesOut()
	{
		new GameObject("Manager").AddComponent<Manager>();
		UIManager uiMan = Manager.Instance.uiMan;
		bool pressed = false;
		PopUp popUp = uiMan.CreateOneButtonPopUp("Title", "Message", "OK", (obj, data) => pressed = true, null, null);
		popUp.SetButtonText(1, "Go");
		popUp.SetIcon("Gem");
		popUp.AddSprite("Coin", 2, Vector3.zero);
		popUp.SetButtonsState(false);
		popUp.AddTimeOut(1.0f);
		EngineHost.Frame();

		Assert.Equal(0.0f, popUp.transform.localPosition.x);
		Assert.Equal(0.0f, popUp.transform.parent.Find("GreyBox").GetComponent<UISprite>().alpha);
		Assert.Equal("Message\n\n", popUp.transform.Find("Message").GetComponent<UILabel>().text);
		string screen = UIScreen.Print();
		Assert.Contains("Go", screen);
		Assert.Contains("Gem", screen);
		Assert.Contains("Coin", screen);
		Assert.Equal(0.15f, popUp.transform.Find("OneButton/Button1/Text").GetComponent<UILabel>().alpha);

		Tap("Box/OneButton/Button1");
		Assert.False(pressed);
		Assert.True(uiMan.PopUpActive);

		EngineHost.Frames(40);
		Assert.True(popUp == null);
		Assert.False(uiMan.PopUpActive);
	}
}
