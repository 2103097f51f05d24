using System.Reflection;
using DRANEVIK;
using KiiCorp.Cloud.Storage;
using UnityEngine;
using Xunit;

// The home screen's notifications (NotificationsData, StandardNotifications) and the guided
// tutorial (TutorialNotification).
public class NotificationTests
{
	readonly string mDataDir;

	public NotificationTests()
	{
		mDataDir = TestApp.Reset();
		ClearStaticHandlers();
	}

	// Handlers in static fields outlive a start (EngineHost.Reset runs no OnDestroy): First's
	// MessageReceiver events and the tour's hooks, which it only takes while they are empty.
	static void ClearStaticHandlers()
	{
		foreach (FieldInfo f in typeof(MessageReceiver).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		{
			f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : null);
		}
		CustomButton.CustButtonTutorialNotificationCB = null;
		SideMenuHeading.SideMenuHeadingTutorialNotificationCB = null;
		CustomScrollButton.ScrollButtonTutorialNotificationCB = null;
		Interaction.TutorialHomeScreenCB = null;
		typeof(NotificationBase).GetField("SwitchFormTutoiralToStandardNotificationsCB", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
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
		EngineHost.Reset(mDataDir);
		EngineHost.LevelLoader = Scenes.Load;
		ClearStaticHandlers();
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

	// A swipe sideways across most of the screen.
	static void SwipeAway(string path)
	{
		GameObject card = GameObject.Find(path);
		card.SendMessage("OnPress", true);
		card.SendMessage("OnDrag", new Vector2(-700, 0));
		EngineHost.Frame();
		card.SendMessage("OnPress", false);
		EngineHost.Frames(5);
	}

	static KiiObject TutorialRecord()
	{
		KiiQueryResult<KiiObject> found = KiiUser.CurrentUser.Bucket("my_Notifications").Query(new KiiQuery(KiiClause.StartsWith("name", "MELREZA_OBJ_TUTORIAL_")));
		return found[0];
	}

	// Job 10: once the tour is swiped away, the daily-gems notice and the app's notices fill the
	// three slots in importance order; a swiped-away notice is remembered and stays hidden on the
	// next start; the video-gems notice is saved and comes back.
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

	// Job 11: a new player gets the tour's first row on the home screen, a button hit advances
	// it, the back-home actions show / continue / advance, and the last hit saves completion.
	[Fact]
	public void TourAdvancesOnHitsAndBackHomeAndSavesCompletion()
	{
		EnterHome();
		Assert.Contains(Localization.Get("ktut1"), UIScreen.Print());
		Assert.False((bool)TutorialRecord()["completed"]);

		Tap("FullscreenButton");
		Assert.Equal(2, NotificationsData.Instance.tutorialStage);
		Assert.Contains(Localization.Get("ktut2"), UIScreen.Print());

		Interaction.TutorialHomeScreenCB();
		EngineHost.Frames(5);
		Assert.Contains(Localization.Get("ktut2"), UIScreen.Print());

		NotificationsData.Instance.tutorialStage = 5;
		Interaction.TutorialHomeScreenCB();
		EngineHost.Frames(5);
		Assert.Contains(Localization.Get("kTutorialContinue"), UIScreen.Print());

		NotificationsData.Instance.tutorialStage = 13;
		Interaction.TutorialHomeScreenCB();
		EngineHost.Frames(5);
		Assert.Equal(14, NotificationsData.Instance.tutorialStage);
		Assert.Contains(Localization.Get("ktut14"), UIScreen.Print());

		NotificationsData.Instance.tutorialStage = 16;
		Tap("FullscreenButton");
		Assert.True((bool)TutorialRecord()["completed"]);
		Assert.DoesNotContain(Localization.Get("ktut16"), UIScreen.Print());
		Assert.Empty(EngineHost.Exceptions);
	}
}
