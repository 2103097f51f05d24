/*
 * Exercises the account, server extension, postcard sharing, object storage, store sort order and
 * messaging paths reached through ExternalData and its helpers, against an in-process server whose
 * KiiServer.Unreachable flag turns failure on and off. The constructor resets shared test state
 * and attaches a fresh AccountManager before every test. Tests that subscribe to the static
 * ExternalData events always unsubscribe in a finally block, because handlers left on static
 * events would keep writing into lists from later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DRANEVIK;
using JsonOrg;
using KiiCorp.Cloud.Storage;
using UnityEngine;
using Xunit;

public class CloudTests
{
	public CloudTests()
	{
		TestApp.Reset();
		// The AccountManager attached here is the one the tests later read back through
		// SingletonComponent<AccountManager>.Instance.
		new GameObject("ExternalData").AddComponent<AccountManager>();
	}

	[Fact]
	public void RegisterRefusesEmptyEmailThenLogsOutAndIn()
	{
		List<string> seen = new List<string>();
		Action<string> registered = name => seen.Add("registered " + name);
		Action registerFailed = () => seen.Add("register failed");
		Action<string> loggedIn = name => seen.Add("logged in " + name);
		Action<AccountManager.FailureReason> logInFailed = reason => seen.Add("log in failed " + reason);
		Action guestFailed = () => seen.Add("guest failed");
		Action guestIn = () => seen.Add("guest logged in");
		Action tokenFailed = () => seen.Add("token log in failed");
		ExternalData.userRegisteredEvent += registered;
		ExternalData.userRegisterFailedEvent += registerFailed;
		ExternalData.userLoggedInEvent += loggedIn;
		ExternalData.userLogInFailedEvent += logInFailed;
		ExternalData.pseudoUserRegisterFailedEvent += guestFailed;
		ExternalData.pseudoUserLoggedInEvent += guestIn;
		ExternalData.userLogInFailedWithTokenEvent += tokenFailed;
		try
		{
			// An empty email makes Register return without raising either the registered or the
			// register-failed event, and without signing in.
			ExternalData.Register("alice", "secret1", "", null, null);
			Assert.Empty(seen);
			Assert.False(ExternalData.IsSignedIn());

			// With an email the account is created and the registered event fires; the new user's
			// environment field is expected to read LIVE.
			ExternalData.Register("alice", "secret1", "alice@example.com", null, "GB");
			Assert.Equal("LIVE", ExternalData.GetCurrentUser().GetString(ExternalData.USER_ENVIRONMENT));

			ExternalData.LogOut();
			Assert.False(ExternalData.IsSignedIn());

			// The wrong password raises the failure event with InvalidCredentials, then the right
			// one raises the logged-in event, giving the three entries checked below.
			ExternalData.LogIn("alice", "wrong1");
			ExternalData.LogIn("alice", "secret1");

			Assert.Equal(new[] { "registered alice", "log in failed InvalidCredentials", "logged in alice" }, seen);
			// AutoLogin is expected to return the username of the last successful log-in.
			Assert.Equal("alice", SingletonComponent<AccountManager>.Instance.AutoLogin());

			// a guest sign-up and a token log-in that cannot reach the server report their failure
			KiiServer.Unreachable = true;
			ExternalData.RegisterAsPseudoUser();
			ExternalData.LogInPseudoUserWithToken();
			// Once the server is back, the token log-in is expected to report success through
			// pseudoUserLoggedInEvent.
			KiiServer.Unreachable = false;
			ExternalData.LogInPseudoUserWithToken();
			// GetRange(3, Count - 3) drops the three entries from the account steps above, so only
			// the guest and token events are compared.
			Assert.Equal(new[] { "guest failed", "token log in failed", "guest logged in" }, seen.GetRange(3, seen.Count - 3));
		}
		finally
		{
			ExternalData.userRegisteredEvent -= registered;
			ExternalData.userRegisterFailedEvent -= registerFailed;
			ExternalData.userLoggedInEvent -= loggedIn;
			ExternalData.userLogInFailedEvent -= logInFailed;
			ExternalData.pseudoUserRegisterFailedEvent -= guestFailed;
			ExternalData.pseudoUserLoggedInEvent -= guestIn;
			ExternalData.userLogInFailedWithTokenEvent -= tokenFailed;
		}
	}

	[Fact]
	public void ServerExtensionErrorsRaiseTheErrorEventAndTheServerCodeIsRemoved()
	{
		new GameObject("Manager").AddComponent<Manager>();
		// The ServerCode set here is expected to be placed on the current user as SC while the
		// extension runs, which codeSeen records, and removed once it ends.
		DataSecurity.Instance.ServerCode = "code42";
		KiiUser.BuilderWithName("carol").Build().Register("secret1", (u, e) => { });

		string codeSeen = null;
		// The extension answers with a returnedValue; a value starting with [Error] is expected to
		// raise serverExtensionErrorEvent instead of the completed event.
		KiiServer.RegisterServerCode("claim", args =>
		{
			codeSeen = KiiUser.CurrentUser.GetString("SC");
			JsonObject body = new JsonObject();
			body.Put("returnedValue", args.GetString("item") == "gem" ? "[Error] not allowed" : "ok");
			return body;
		});

		List<string> seen = new List<string>();
		Action<string> completed = value => seen.Add("completed " + value);
		Action failed = () => seen.Add("error");
		ExternalData.serverExtensionCompletedEvent += completed;
		ExternalData.serverExtensionErrorEvent += failed;
		try
		{
			ExternalData.RunServerExtension("claim", new Dictionary<string, string> { { "item", "gem" } });
			ExternalData.RunServerExtension("claim", new Dictionary<string, string> { { "item", "hat" } });
			// A name with no registered extension also ends in the error event, giving the third
			// entry.
			ExternalData.RunServerExtension("unknown", new Dictionary<string, string>());

			Assert.Equal(new[] { "error", "completed ok", "error" }, seen);
			Assert.Equal("code42", codeSeen);
			Assert.False(KiiUser.CurrentUser.Has("SC"));
		}
		finally
		{
			ExternalData.serverExtensionCompletedEvent -= completed;
			ExternalData.serverExtensionErrorEvent -= failed;
			// ServerCode belongs to a shared singleton, so it is cleared for the tests that
			// follow.
			DataSecurity.Instance.ServerCode = string.Empty;
		}
	}

	// The postcard share: the image is saved, uploaded and published at a URL that serves it;
	// a share that fails answers once with no URL, and the next one publishes once.
	[Fact]
	public void PostcardIsPublishedAtAUrlThatServesTheImage()
	{
		KiiUser.BuilderWithName("dave").Build().Register("secret1", (u, e) => { });
		byte[] image = { 1, 2, 3, 4 };
		List<string> urls = new List<string>();

		KiiServer.Unreachable = true;
		ExternalData.PostcardShareBody(image, urls.Add);
		KiiServer.Unreachable = false;
		ExternalData.PostcardShareBody(image, urls.Add);

		// Exactly two callbacks show the failed share neither retried nor answered twice.
		Assert.Equal(2, urls.Count);
		Assert.Null(urls[0]);
		// Downloading the published URL must return the same four bytes, proving the second share
		// uploaded the image intact.
		Assert.Equal(image, KiiServer.Download(urls[1]));
	}

	[Fact]
	public void SavedProfileObjectIsInTheEncryptedDeviceFileAndReadsBackWithItsTypes()
	{
		KiiUser.BuilderWithName("erin").Build().Register("secret1", (u, e) => { });
		bool saved = false;

		// The object is filled with an int, a string, a bool and a long so the round trip can
		// check that each type survives.
		ExternalData.SaveObjectData("VME_Profile", "VME_OBJ_TEST", obj =>
		{
			obj["prof_gems"] = 5;
			obj["prof_name"] = "Zed";
			obj["prof_warn"] = true;
			obj["prof_since"] = 1234567890123L;
		}, () => saved = true);

		Assert.True(saved);
		string file = OfflineSerialisedData.GetFilename("erin", "VME_Profile", "VME_OBJ_TEST");
		// The device file is named from user, bucket and object name; the text Zed must not appear
		// in it, so the contents are not stored as plain text.
		Assert.DoesNotContain("Zed", File.ReadAllText(file));
		// The same save also reaches the server, found by querying VME_OBJ_NAME for the object's
		// name.
		KiiQueryResult<KiiObject> online = KiiUser.CurrentUser.Bucket("VME_Profile").Query(new KiiQuery(KiiClause.Equals("VME_OBJ_NAME", "VME_OBJ_TEST")));
		Assert.Equal(5, online[0]["prof_gems"]);

		SerialisedData loaded = null;
		ExternalData.LoadObjectData("VME_Profile", "VME_OBJ_TEST", obj => loaded = obj, null);

		// With both copies present, the load is expected to answer with the device copy.
		Assert.IsType<OfflineSerialisedData>(loaded);
		Assert.Equal(5, loaded["prof_gems"]);
		// The long must come back as a long, not as an int or a double, for this equality to hold.
		Assert.Equal(1234567890123L, loaded["prof_since"]);
		Assert.Equal(5, ExternalData.GetAsInt(loaded, "prof_gems"));
		// GetAsFloat converts the stored int 5 to 5f.
		Assert.Equal(5f, ExternalData.GetAsFloat(loaded, "prof_gems"));
		Assert.Equal("Zed", ExternalData.GetAsString(loaded, "prof_name"));
		Assert.True(ExternalData.GetAsBool(loaded, "prof_warn"));
	}

	[Fact]
	public void SecondLoadAnswersForTheDeviceFileAndThenForTheServer()
	{
		KiiUser.BuilderWithName("fay").Build().Register("secret1", (u, e) => { });
		List<string> seen = new List<string>();
		Action<SerialisedData> loaded = obj => seen.Add(obj.GetType().Name + " " + obj.GetString("level"));
		Action failed = () => seen.Add("failed");

		// Before any save both sources are missing, so this call fails twice; after the save the
		// same call reports the device copy and then the server copy, each reading level 3.
		ExternalData.LoadObjectData("VME_Profile", "VME_OBJ_LEVEL", loaded, failed, true);
		ExternalData.SaveObjectData("VME_Profile", "VME_OBJ_LEVEL", obj => obj["level"] = "3", null);
		ExternalData.LoadObjectData("VME_Profile", "VME_OBJ_LEVEL", loaded, failed, true);

		Assert.Equal(new[] { "failed", "failed", "OfflineSerialisedData 3", "KiiSerialisedData 3" }, seen);

		// The server's copy saved again also writes the device file.
		ExternalData.LoadObjectData("VME_Profile", "VME_OBJ_LEVEL", obj => { obj["level"] = "4"; obj.Save((o, e) => { }); }, null, false, true);
		// A fresh OfflineSerialisedData built from user, bucket and object name reads the file
		// independently of the earlier loads.
		OfflineSerialisedData device = new OfflineSerialisedData("fay", "VME_Profile", "VME_OBJ_LEVEL");
		Assert.True(device.Load());
		Assert.Equal("4", device.GetString("level"));
	}

	[Fact]
	public void UnreachableServerSaveIsKeptOnTheDeviceAndReportedAsNotOnline()
	{
		KiiUser.BuilderWithName("gus").Build().Register("secret1", (u, e) => { });
		AccountManager account = SingletonComponent<AccountManager>.Instance;
		// Registering signs in, so the account singleton already holds the username before the
		// server goes away.
		Assert.Equal("gus", account.CurrentUsername);
		KiiServer.Unreachable = true;

		bool saved = false;
		bool forcedSaved = false;
		// While unreachable both saves return false; the plain save still calls its callback,
		// while the forced save, with its last argument true, never does.
		Assert.False(ExternalData.SaveObjectData("VME_Profile", "VME_OBJ_GEMS", obj => obj["gems"] = 7, () => saved = true));
		Assert.False(ExternalData.SaveObjectData("VME_Profile", "VME_OBJ_GEMS", obj => obj["gems"] = 8, () => forcedSaved = true, true));
		Assert.True(saved);
		Assert.False(forcedSaved);
		// The failed server writes also leave the account marked as not currently online.
		Assert.False(account.CurrentlyOnline);

		// signed out offline, the stored account still finds its device data, left by the forced save
		KiiUser.LogOut();
		int gems = 0;
		// After log-out the load, with its last argument true, still reads the device copy, and
		// the expected value is 7, from the first save.
		ExternalData.LoadObjectData("VME_Profile", "VME_OBJ_GEMS", obj => gems = obj.GetInt("gems"), null, false, true);
		Assert.Equal(7, gems);
		KiiServer.Unreachable = false;
		KiiUser.LogIn("gus", "secret1", (u, e) => { });
		// Back online the server bucket is empty, so nothing saved while unreachable reached the
		// server.
		Assert.Empty(KiiUser.CurrentUser.Bucket("VME_Profile").Query(null));
	}

	[Fact]
	public void StoreSortOrderLoadsFromTheAppBucketAndIsCachedOnTheDevice()
	{
		// The sort list is stored in an app-level bucket rather than a user bucket, so no sign-in
		// is needed.
		KiiObject sortObj = Kii.Bucket("VME_STORE_SORT_DATA").NewKiiObject();
		sortObj["list"] = new JsonArray("[\"hats\",\"shoes\",\"capes\"]");
		sortObj.Save((o, e) => { });

		StoreSortData.Load();

		// Get by index returns the name, Get by name returns its index, and an unknown name gives
		// -1.
		Assert.Equal("hats", StoreSortData.Get(0));
		Assert.Equal(1, StoreSortData.Get("shoes"));
		Assert.Equal(-1, StoreSortData.Get("boots"));
		// The cached copy is opened with a null user and a null object name, the key under which
		// this app-level data is kept on the device.
		OfflineSerialisedData cached = new OfflineSerialisedData(null, "VME_STORE_SORT_DATA", null);
		Assert.True(cached.Load());
		Assert.Equal("capes", cached.GetJsonArray("list").GetString(2));
	}

	[Fact]
	public void UsersAreFoundByUriAndKeywordAndMessagesAreSavedInTheChannel()
	{
		string[][] users = { new[] { "alice", "alice@example.com", "kiicloud://users/1" },
			new[] { "bob", "bob@example.com", "kiicloud://users/2" },
			new[] { "carol", "al@example.com", "kiicloud://users/3" } };
		foreach (string[] u in users)
		{
			// Directory entries are plain objects in UserManager's bucket carrying name, email and
			// URI fields.
			KiiObject obj = UserManager.GetBucket().NewKiiObject();
			obj[User.USER_FIELD_NAME] = u[0];
			obj[User.USER_FIELD_EMAIL] = u[1];
			obj[User.USER_FIELD_URI] = u[2];
			obj.Save((o, e) => { });
		}

		Assert.Equal("bob", UserManager.FindByUri(new Uri("kiicloud://users/2")).GetUsername());
		Assert.Null(UserManager.FindByUri(new Uri("kiicloud://users/9")));
		// Keyword search matches names and emails: al finds the first entry by its name and the
		// third by its email, in saved order, while * returns every entry.
		Assert.Equal(new[] { "alice", "carol" }, UserManager.SearchByKeyword("al").ConvertAll(u => u.GetUsername()));
		Assert.Equal(3, UserManager.SearchByKeyword("*").Count);
		// Instance is expected to return the component just added.
		UserManager directory = new GameObject("Users").AddComponent<UserManager>();
		Assert.Same(directory, UserManager.Instance);

		// Sending saves the message as an object in the channel's container, with the sender URI,
		// the channel URI and a message type of 0.
		Channel channel = new Channel(Kii.Group("friends"));
		Message message = new Message(channel);
		message.SetSenderUri("kiicloud://users/1");
		message.Send();

		KiiObject sent = channel.GetContainer().Query(new KiiQuery())[0];
		Assert.Equal("kiicloud://users/1", sent.GetString("sender_uri"));
		Assert.Equal(channel.GetChannelContainer().Uri.ToString(), sent.GetString("channel_uri"));
		Assert.Equal(0, sent["message_type"]);
	}
}
