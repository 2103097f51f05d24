using DRANEVIK;
using KiiCorp.Cloud.Storage;
using UnityEngine;
using Xunit;

// The home screen's notifications (NotificationsData, StandardNotifications), the gem rewards
// cashed in from them, and the guided tutorial (TutorialNotification).
public class NotificationTests
{
	readonly string mDataDir;

	public NotificationTests()
	{
		mDataDir = TestApp.Reset();
	}

	// From the first scene to the home screen with its notifications panel.
	static void EnterHome()
	{
		Scenes.BuildFirst();
		for (int i = 0; i < 300 && GameObject.Find("NotificationsPanel") == null; i++)
		{
			EngineHost.Frame();
		}
		EngineHost.Frames(10);
	}

	// The app closed and opened again: the same data folder (PlayerPrefs, stored account) and cloud.
	void Restart()
	{
		TestApp.Restart(mDataDir);
		EnterHome();
	}

	static void SaveNotice(string name, int importance, string english)
	{
		KiiObject notice = Kii.Bucket("MELREZA_Live_Notifications").NewKiiObject();
		notice["name"] = name;
		notice["importance"] = importance;
		notice["type"] = "1";
		notice["english"] = english;
		notice["url"] = string.Empty;
		notice["pic"] = "News_Icon";
		notice.Save((obj, e) => Assert.Null(e));
	}

	static void Tap(string name)
	{
		GameObject button = GameObject.Find(name);
		button.SendMessage("OnPress", true);
		EngineHost.Frame();
		button.SendMessage("OnPress", false);
		EngineHost.Frames(5);
	}

	static void SwipeAway(string path)
	{
		TestApp.SwipeAway(path);
	}

	static KiiObject TutorialRecord()
	{
		KiiQueryResult<KiiObject> found = KiiUser.CurrentUser.Bucket("my_Notifications").Query(new KiiQuery(KiiClause.StartsWith("name", "MELREZA_OBJ_TUTORIAL_")));
		return found[0];
	}

	// Once the tour is swiped away, the daily-gems notice and the app's notices fill the
	// three slots in importance order; a tap on the daily gems opens the profile menu; a
	// swiped-away notice is remembered and stays hidden on the next start; the video-gems notice
	// is saved and comes back.
	[Fact]
	public void NoticesInImportanceOrderDismissedOneStaysHidden()
	{
		SaveNotice("N3", 3, "Third notice");
		SaveNotice("N1", 1, "First notice");
		SaveNotice("N2", 2, "Second notice");
		EnterHome();
		SwipeAway("TutorialNotification");

		string screen = UIScreen.Print();
		string gems = Localization.Get("kDailyGemsNotification");
		Assert.True(screen.IndexOf(gems) < screen.IndexOf("First notice") && screen.IndexOf("First notice") < screen.IndexOf("Second notice"), screen);
		Assert.DoesNotContain("Third notice", screen);
		Tap("Not1/StandardNotification");
		Assert.True(Manager.Instance.uiMan.RightMenu.IsActive());

		SwipeAway("NotifGrid/Not2/StandardNotification");
		Assert.DoesNotContain("First notice", UIScreen.Print());
		Assert.Equal("/N1", PlayerPrefs.GetString("old_Notification_Names"));

		NotificationsData.Instance.VideoGemsIncrement(5);
		string videoGems = string.Format(Localization.Get("kAdvertGemsReward"), 5);
		Assert.Contains(videoGems, UIScreen.Print());

		Restart();
		screen = UIScreen.Print();
		Assert.DoesNotContain("First notice", screen);
		Assert.Contains(gems, screen);
		Assert.Contains(videoGems, screen);
		Assert.Contains("Second notice", screen);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Two apps' rewards show as notices once the tour is swiped away; a tap on the first
	// cashes it in, the second, asked for while the first holds the lock, waits and runs after it,
	// and the HUD shows the gems.
	[Fact]
	public void GemRewardsCashInOneAppWhileASecondRequestWaits()
	{
		EnterHome();
		SingletonComponent<AccountManager>.Instance.SaveObjectData(ExternalData.GetCurrentUsername(), "VME_Profile", "VME_OBJ_GEM_REWARD",
			d => { d.Set("CreatorGems", 5); d.Set("VideoGems", 7); }, null, true);
		GemRewardsHandler rewards = GemRewardsHandler.Instance;
		rewards.Load();
		Assert.Equal("You earned 5 gems in Creator, 7 gems in Video, tap to collect them!", rewards.GetDisplayString());
		int gems = Dranevik.Instance.GetProfile().GetProfileData().gems;
		SwipeAway("TutorialNotification");
		Assert.Equal("5 gems from Creator", GameObject.Find("Not2/StandardNotification/Label").GetComponent<UILabel>().text);

		bool asked = false;
		GemRewardsHandler.dataLoadedEvent += () => { if (!asked) { asked = true; rewards.CashInGems(2); } };
		Tap("Not2/StandardNotification");

		Assert.Equal(gems + 12, Dranevik.Instance.GetProfile().GetProfileData().gems);
		Assert.Equal(0, rewards.GetDisplayReward());
		Assert.False(rewards.Locked);
		Assert.Equal((gems + 12).ToString(), GameObject.Find("GemButton/Gems").GetComponent<UILabel>().text);
	}

	// A new player gets the tour's first row on the home screen, a button hit (a capture)
	// advances it; a stage naming a button greys out the others, so only the named one advances it and the
	// next card shows; back home a "show" stage is shown again and an "advance" stage moves on,
	// and the last hit saves completion.
	[Fact]
	public void TourAdvancesOnHitsAndBackHomeAndSavesCompletion()
	{
		EnterHome();
		Assert.Contains(Localization.Get("ktut1"), UIScreen.Print());
		Assert.False((bool)TutorialRecord()["completed"]);

		// The capture hides the notifications while it shoots; the next card shows after it.
		Tap("CaptureButton");
		EngineHost.Frames(30);
		Assert.Equal(2, NotificationsData.Instance.tutorialStage);
		Assert.Contains(Localization.Get("ktut2"), UIScreen.Print());
		Tap("MessageButton");
		Assert.Equal(2, NotificationsData.Instance.tutorialStage);

		Interaction.TutorialHomeScreenCB();
		EngineHost.Frames(5);
		Assert.Contains(Localization.Get("ktut2"), UIScreen.Print());

		NotificationsData.Instance.tutorialStage = 13;
		Interaction.TutorialHomeScreenCB();
		EngineHost.Frames(5);
		Assert.Equal(14, NotificationsData.Instance.tutorialStage);
		Assert.Contains(Localization.Get("ktut14"), UIScreen.Print());
		Tap("MessageButton");
		Assert.Equal(15, NotificationsData.Instance.tutorialStage);
		Assert.Contains(Localization.Get("ktut15"), UIScreen.Print());

		// The last card waits for the doors, and the last hit ends the tour as they open.
		NotificationsData.Instance.tutorialStage = 16;
		Manager.Instance.uiMan.CloseDranevikDoors(true);
		TutorialNotification.instance.GetTutNotification(16);
		GameObject button = GameObject.Find("FullscreenButton");
		button.SendMessage("OnPress", true);
		EngineHost.Frame();
		Manager.Instance.uiMan.OpenDoors(true);
		button.SendMessage("OnPress", false);
		EngineHost.Frames(5);
		Assert.True((bool)TutorialRecord()["completed"]);
		Assert.DoesNotContain(Localization.Get("ktut16"), UIScreen.Print());
		Assert.Empty(EngineHost.Exceptions);
	}

	// A short drag springs the card back and keeps the tour; once swiped away, the tour is over
	// for good: later button hits do not bring it back.
	[Fact]
	public void ShortDragSpringsBackSwipedAwayTourStaysGone()
	{
		EnterHome();
		GameObject card = GameObject.Find("TutorialNotification");
		card.SendMessage("OnPress", true);
		card.SendMessage("OnDrag", new Vector2(-200, 0));
		EngineHost.Frame();
		card.SendMessage("OnPress", false);
		EngineHost.Frame();
		Assert.Contains(Localization.Get("ktut1"), UIScreen.Print());
		Assert.Equal(NotificationsData.Instance.standardAlpha, card.GetComponent<UISprite>().alpha);
		Assert.False(NotificationsData.Instance.buttonActive);

		SwipeAway("TutorialNotification");
		Tap("FullscreenButton");
		Assert.True((bool)TutorialRecord()["completed"]);
		Assert.DoesNotContain(Localization.Get("ktut2"), UIScreen.Print());
		Assert.Empty(EngineHost.Exceptions);
	}

	// Back home mid-way through the editor's part of the tour gives the "continue" card; a tap on
	// it reopens the editor's screen for that stage (stage 5: the wardrobe, SubScene 2).
	[Fact]
	public void ContinueCardTapReopensTheStagesEditorScreen()
	{
		EnterHome();
		NotificationsData.Instance.tutorialStage = 5;
		Interaction.TutorialHomeScreenCB();
		EngineHost.Frames(5);
		Assert.Contains(Localization.Get("kTutorialContinue"), UIScreen.Print());

		Tap("TutorialNotification");
		Assert.Equal(AppState.eCustomise, Manager.Instance.sessionMan.RequestState);
		Assert.Equal(2, Manager.Instance.sessionMan.SubScene);
		Assert.Equal(5, NotificationsData.Instance.tutorialStage);
		Assert.Empty(EngineHost.Exceptions);
	}
}
