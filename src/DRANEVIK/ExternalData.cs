/*
 * Wraps a Kii Cloud backend in static methods and events for a Unity app. One persistent instance
 * sets up the Kii initialiser in Awake. After that, login, registration, user lookup, password,
 * push, server-code and postcard-share calls each start an async SDK request, and its callback
 * raises a matching static event, so listeners must subscribe before making the call. Object load
 * and save, login and logout are passed to the AccountManager singleton along with its current
 * username. Server extension calls store a code on the user, run the endpoint and then remove the
 * code, switching AccountManager's offline cache off and back on around that pair.
 */
#define DEBUG_LEVEL_WARN
#define DEBUG_LEVEL_ERROR

using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using KiiCorp.Cloud.Storage;
using KiiCorp.Cloud.Unity;
using JsonOrg;

namespace DRANEVIK
{
	/// <summary>
	/// A MonoBehaviour kept as a single instance across scene loads. Almost all members are static,
	/// so shared state lives in static fields rather than on the instance.
	/// </summary>
	public class ExternalData : MonoBehaviour
	{
		/// <summary>
		/// Callback for postcard sharing: it receives the published body URL, or null when any of
		/// the three steps failed.
		/// </summary>
		public delegate void fbPostFeedDelagate(string pcURL);

		public string appId = "YOUR_APP_ID";
		public string appKey = "YOUR_APP_KEY";

		/// <summary>
		/// Gates the verbose VLog traces. VLog.error and Debug.LogError calls outside a bDebug
		/// check are logged regardless of this flag.
		/// </summary>
		private static bool bDebug = false;
		/// <summary>
		/// Protected, so instances come from Unity adding the component rather than from new.
		/// </summary>
		protected ExternalData () { }

		public static string OBJ_NAME = "VME_OBJ_NAME";
		/// <summary>
		/// Holds the DEV, QA or LIVE string that GetUserEnvironment reads; both register paths set
		/// it to LIVE.
		/// </summary>
		public static string USER_ENVIRONMENT = "VME_ENVIRONMENT";
		public static string OBJECT_DATA_BUCKET = "Global";

		//Kii Events
		public static event Action<string> userLoggedInEvent;	//Logged in via User/Pass
		/// <summary>
		/// Carries AccountManager's failure reason. LogIn passes this event's delegate as it stands
		/// at call time, so handlers added after the call are not reached for that login.
		/// </summary>
		public static event Action<AccountManager.FailureReason> userLogInFailedEvent;

		public static event Action<string> userLoggedInWithTokenEvent;	//Logged in via Token
		public static event Action userLogInFailedWithTokenEvent;

		public static event Action userLoggedOutEvent;
		public static event Action<string> userRegisteredEvent;
		public static event Action userRegisterFailedEvent;

		/// <summary>
		/// Unlike the email and phone found events, this one hands listeners the user that was
		/// found.
		/// </summary>
		public static event Action<KiiUser> usernameFoundEvent;
		public static event Action usernameNotFoundEvent;

		public static event Action emailFoundEvent;
		public static event Action emailNotFoundEvent;

		public static event Action phoneFoundEvent;
		public static event Action phoneNotFoundEvent;

		public static event Action<string> userPhoneCodeVerifiedEvent;
		public static event Action<string> userPhoneCodeFailedEvent;

		public static event Action pseudoUserRegisteredEvent;
		public static event Action pseudoUserRegisterFailedEvent;
		public static event Action pseudoUserLoggedInEvent;

		public static event Action passwordChangedEvent;
		public static event Action passwordChangeFailedEvent;

		public static event Action passwordResetEvent;
		public static event Action passwordResetFailedEvent;

		public static event Action<ReceivedMessage> pushMessageReceivedEvent;

		/// <summary>
		/// Raised from Start, including by a duplicate instance just before it destroys itself.
		/// </summary>
		public static event Action kiiInitialisedEvent;
		public static event Action kiiAvailableEvent;
		public static event Action kiiUnavailableEvent;

		/// <summary>
		/// Raised in Start when AccountManager.AutoLogin returns a non-null name, before
		/// kiiInitialisedEvent.
		/// </summary>
		public static event Action offlineSigninEvent;

		//Server Code
		public static event Action<string> serverExtensionCompletedEvent;
		public static event Action serverExtensionErrorEvent;

		public static event Action userServerCodeAddedEvent;
		public static event Action userServerCodeAddFailedEvent;

		public static event Action userServerCodeRemoveFailedEvent;
		public static event Action userServerCodeRemovedEvent;

		//Postcard Share
		public static event Action<byte[], fbPostFeedDelagate> postcardShareSaveBodyEvent;
		public static event Action<byte[], fbPostFeedDelagate> postcardShareUploadBodyEvent;
		public static event Action<byte[], fbPostFeedDelagate> postcardSharePublishBodyEvent;
		/// <summary>
		/// Read by the upload and publish steps; each step works on whatever object the latest
		/// PostcardShareBody call stored here.
		/// </summary>
		private static KiiObject postcardObj = null;

		/// <summary>
		/// When set, both register paths require a phone and add it to the user builder or identity
		/// data.
		/// </summary>
		public static bool bUsePhone = false;

		//Push
		private static KiiPushPlugin kiiPushPlugin = null;
		private static string kiiPushToken = null;

		private bool isInitialised = false;

		private static string offlineAccount = null;

		private static bool NEW_METHOD = false;

		public KiiInitializeBehaviour kiiBehaviour;
		/// <summary>
		/// Static copy of the inspector reference so static StartKii can reach it; only the first
		/// instance's Awake sets it.
		/// </summary>
		private static KiiInitializeBehaviour staticKiiBehaviour;

		/// <summary>
		/// Returns false before Awake has stored the initialiser. Otherwise it activates the
		/// initialiser's GameObject and returns true; if the object is already active this changes
		/// nothing.
		/// </summary>
		public static bool StartKii()
		{
			if (staticKiiBehaviour == null)
			{
				return false;
			}

			staticKiiBehaviour.gameObject.SetActive (true);

			return true;
		}

		/// <summary>
		/// GetUserEnvironment reads Authenticating.OfflineMode, not this flag.
		/// </summary>
		private static bool offlineMode = false;
		public static bool OfflineMode
		{
			get { return offlineMode; }
		}

		/// <summary>
		/// The surviving instance. A later instance that finds it set marks itself with destroyMe,
		/// and Start then destroys it.
		/// </summary>
		private static ExternalData data = null;
		private bool destroyMe = false;
		/// <summary>
		/// The first instance claims the singleton slot, survives scene loads, activates the Kii
		/// initialiser and listens for AccountManager fatal errors. A later instance only flags
		/// itself here; destruction waits until Start.
		/// </summary>
		public void Awake()
		{
			if (data == null)
			{
				if (bDebug)
				{
					VLog.log("External Data - Awake");
				}

				data = this;

				DontDestroyOnLoad(gameObject);

				staticKiiBehaviour = kiiBehaviour;

				kiiBehaviour.gameObject.SetActive (true);

				// Only the surviving instance subscribes, and nothing shown removes the handler.
				AccountManager.fatalErrorEvent += HandleFatalErrorEvent;
			}
			else 
			{
				destroyMe = true;
			}
		}

		/// <summary>
		/// Clears the busy UI and sends the session to the customise state, so a wrapper failure
		/// leaves the app on a usable screen.
		/// </summary>
		private void HandleFatalErrorEvent ()
		{
			Debug.LogError ("Fatal kii wrapper error");

			SingletonComponent<Manager>.Instance.uiMan.Busy = false;
			SingletonComponent<Manager>.Instance.sessionMan.RequestState = AppState.eCustomise;
		}

		public void Start()
		{
			if (destroyMe)
			{
				// A duplicate still raises kiiInitialisedEvent, so listeners that subscribed in
				// the new scene get the signal before the duplicate is destroyed.
				if(kiiInitialisedEvent != null)
				{
					kiiInitialisedEvent ();
				}

				Destroy(gameObject);
				return;
			}

			if (bDebug)
			{
				VLog.log("External Data - Start");
			}

			if (SingletonComponent<AccountManager>.Instance.AutoLogin() != null
			    && offlineSigninEvent != null)
			{
				offlineSigninEvent ();
			}

			if (kiiInitialisedEvent != null)
			{
				kiiInitialisedEvent ();
			}
		}

		public static void CheckIsAvailable()
		{
			if (bDebug) { VLog.log ("External Data - Check Is Available ..."); }

			// If First.IsBoilerPlate is set and AccountManager has a current username,
			// unavailability is reported at once, with no network call.
			if (First.IsBoilerPlate && GetOfflineAccount () != null)
			{
				if (kiiUnavailableEvent != null)
				{
					kiiUnavailableEvent ();
				}

				return;
			}

			// The query serves only as a reachability probe: an error means unavailable, and the
			// returned objects are ignored.
			Kii.Bucket("APP_VERSION_DATA_LIVE").Query (null, delegate(KiiQueryResult<KiiObject> result, Exception e) {
				if (e != null)
				{
					if (bDebug) { VLog.log ("External Data - CheckIsAvailable - Error"); }

					if (kiiUnavailableEvent != null)
					{
						kiiUnavailableEvent ();
					}

					return;
				}

				if (bDebug) { VLog.log ("External Data - CheckIsAvailable - Available"); }

				if (kiiAvailableEvent != null)
				{
					kiiAvailableEvent ();
				}

				return;
			});
		}

		public static string GetAppID()
		{
			return Kii.AppId;
		}

		public static string GetAppKey()
		{
			return Kii.AppKey;
		}


		/// <summary>
		/// Matches exactly "US", "JP" or "CN"; any other string, including lowercase "us", falls
		/// back to US. A null site throws on Equals.
		/// </summary>
		public static Kii.Site GetAppSiteValue(string site)
		{
			if(site.Equals("US"))
			{
				return Kii.Site.US;
			}
			else if(site.Equals("JP"))
			{
				return Kii.Site.JP;
			}
			else if(site.Equals("CN"))
			{
				return Kii.Site.CN;
			}

			return Kii.Site.US;
		}

		public static KiiUser GetCurrentUser()
		{
			return KiiUser.CurrentUser;
		}

		/// <summary>
		/// Prefers the signed-in Kii user's name, then AccountManager.AutoLogin's name. It returns
		/// null when neither exists, and also when either call throws, because the exception is
		/// logged and swallowed.
		/// </summary>
		public static string GetCurrentUsername()
		{
			string username = null;

			try
			{
				KiiUser currentUser = KiiUser.CurrentUser;

				if (currentUser != null)
				{
					username = currentUser.Username;
				}
				else
				{
					string offlineUser = SingletonComponent<AccountManager>.Instance.AutoLogin ();

					if (offlineUser != null)
					{
						username = offlineUser;
					}
				}
			}
			catch(Exception e)
			{
				VLog.error ("Error getting username: " + e.ToString ());
			}

			return username;
		}

		/// <summary>
		/// Uses the same order as GetCurrentUsername, except that a Kii user with a null
		/// Displayname falls back to its Username.
		/// </summary>
		public static string GetCurrentDisplayname()
		{
			string displayname = null;

			try
			{
				KiiUser currentUser = KiiUser.CurrentUser;

				if (currentUser != null)
				{
					displayname = currentUser.Displayname;

					if (displayname == null)
					{
						displayname = currentUser.Username;
					}
				}
				else
				{
					string offlineUser = SingletonComponent<AccountManager>.Instance.AutoLogin ();

					if (offlineUser != null)
					{
						displayname = offlineUser;
					}
				}
			}
			catch(Exception e)
			{
				VLog.error ("Error getting username: " + e.ToString ());
			}

			return displayname;
		}

		public static string GetOfflineAccount()
		{
			return SingletonComponent<AccountManager>.Instance.CurrentUsername;
		}

		public static Uri GetCurrentUserUri()
		{
			KiiUser currentUser = KiiUser.CurrentUser;

			if (currentUser != null)
			{
				return currentUser.Uri;
			}

			return null;
		}

		public static string GetAccessToken()
		{
			return KiiUser.AccessToken;
		}

		/// <summary>
		/// Also true in offline mode, since GetCurrentUsername falls back to AutoLogin's name.
		/// </summary>
		public static bool IsSignedIn()
		{
			return (GetCurrentUsername() != null);
		}

		/// <summary>
		/// Reads the environment string stored on the Kii user. An unknown, missing or unreadable
		/// value leaves NONE, which is then replaced: LIVE when offline, DEV in a debug build,
		/// otherwise LIVE. Example: a debug build with a user whose field holds "QA" returns QA,
		/// while the same build with no user returns DEV.
		/// </summary>
		public static ExternalEnvironment GetUserEnvironment()
		{
			ExternalEnvironment userEnv = ExternalEnvironment.NONE;

			KiiUser user = null;

			// Offline mode skips the Kii user entirely, so the fallback below always applies
			// there.
			if (!Authenticating.OfflineMode)
			{
				user = GetCurrentUser();
			}

			if (user != null)
			{
				try
				{
					// If GetString throws, the catch below logs it and leaves NONE, so the
					// fallback still picks an environment.
					string env = user.GetString(USER_ENVIRONMENT);

					switch (env)
					{
						case "DEV":
							userEnv = ExternalEnvironment.DEV;
							break;
						case "QA":
							userEnv = ExternalEnvironment.QA;
							break;
						case "LIVE":
							userEnv = ExternalEnvironment.LIVE;
							break;
						default:
							userEnv = ExternalEnvironment.NONE;
							VLog.error ("ExternalData - No Matching User Environment!!");
							break;
					}
				}
				catch (Exception e)
				{
					VLog.error ("Error Getting User Environment: " + e.ToString ());
				}
			}

			if (userEnv == ExternalEnvironment.NONE)
			{
				if (Authenticating.OfflineMode)
				{
					userEnv = ExternalEnvironment.LIVE;
				}
				else if (Debug.isDebugBuild)
				{
					userEnv = ExternalEnvironment.DEV;
				}
				else
				{
					userEnv = ExternalEnvironment.LIVE;
				}
			}

			Debug.Log ("Using " + userEnv.ToString () + " environment");

			return userEnv;
		}

		/// <summary>
		/// The username argument is only logged; listeners receive GetCurrentUsername() instead.
		/// </summary>
		public static void FireLoggedInEvent(string username)
		{
			if (bDebug) { VLog.log ("External Data - Logged in manually event " + username); }

			if (userLoggedInEvent != null)
			{
				userLoggedInEvent (GetCurrentUsername ());
			}
		}

		public static void FireLoggedInWithTokenEvent(string username)
		{
			if (bDebug) { VLog.log ("External Data - Logged in with token event " + username); }

			if (userLoggedInWithTokenEvent != null)
			{
				userLoggedInWithTokenEvent (GetCurrentUsername ());
			}
		}

		public static void LogIn(string username, string password)
		{
			if (bDebug) { VLog.log ("External Data - LogIn - U: " + username); }

			// The empty delegate means this wrapper raises no success event of its own; only the
			// failure event is handed on.
			SingletonComponent<AccountManager>.Instance.LogIn (username, password, delegate() {}, userLogInFailedEvent);
		}

		/// <summary>
		/// Needs a non-empty email, and a non-empty phone when bUsePhone is set; without them it only
		/// logs and returns, with no failure event. A user that cannot be built (e.g. an invalid
		/// username) raises userRegisterFailedEvent. After registering, the user is updated with
		/// identity data, environment LIVE and an optional country. That update is not awaited
		/// before userRegisteredEvent fires.
		/// </summary>
		public static void Register(string username, string password, string email, string phone, string country)
		{
			if (bDebug) { VLog.log ("External Data - Register - U: " + username + ", E: " + email + ", P: " + phone + ", C: " + country); }

			if (email == null || email == string.Empty)
			{
				VLog.error("Kii Register - Need Valid Email!!");
				return;
			}

			if (bUsePhone)
			{
				if (phone == null || phone == string.Empty)
				{
					VLog.error("Kii Register - Need Valid Phone Number!!");
					return;
				}
			}

			KiiUser.Builder builder = KiiUser.BuilderWithName(username);

			if (email != null && email != string.Empty)
			{
				builder.WithEmail(email);
			}
			else
			{
				VLog.error("Kii Register - Need Valid Email!!");
				return;
			}

			if (bUsePhone)
			{
				if (phone != null && phone != string.Empty)
				{
					builder.WithPhone (phone);
				}
				else
				{
					VLog.error("Kii Register - Need Valid Phone Number!!");
					return;
				}
			}

			KiiUser user;
			try{
				user = builder.Build();
			}catch (Exception e){
				// A build failure is logged only when debugging is on.
				if (bDebug) { VLog.log("REGISTER {0}", e.ToString()); }

				if (userRegisterFailedEvent != null)
				{
					userRegisterFailedEvent ();
				}
				return;
			}

			// Built before Register so that the callback's Update can send the same name, email
			// and optional phone along with the fields.
			IdentityData.Builder identityBuilder = IdentityData.Builder.CreateWithName (username);
			IdentityData identityData;

			if (bUsePhone) {
				identityData = identityBuilder.WithEmail (email).WithPhone(phone).Build ();
			} else {
				identityData = identityBuilder.WithEmail (email).Build ();
			}

			UserFields fields = new UserFields ();
			fields [USER_ENVIRONMENT] = "LIVE";

			if (country != null && country != string.Empty)
			{
				fields.Country = country;
			}

			user.Register(password, delegate(KiiUser retUser,
				System.Exception exception) {
				if(exception == null) {
					if (bDebug) { VLog.log ("Register completed"); }

					retUser.Update(identityData, fields, delegate(KiiUser user2, Exception e2){
						if (e2 != null)
						{
							VLog.error("Can't Update User: {0}", e2.ToString());
						}
					});

					if (userRegisteredEvent != null)
					{
						// Listeners get GetCurrentUsername() at callback time, not the username
						// argument.
						userRegisteredEvent (GetCurrentUsername ());
					}
				} else {
					VLog.error("Register failed : {0}", exception.ToString());

					if (userRegisterFailedEvent != null)
					{
						userRegisterFailedEvent ();
					}
				}
			});

			if (bDebug) { VLog.log ("External Data - Register - U: " + username + ", E: " + email); }
		}

		/// <summary>
		/// Turns the current pseudo user into a named account by attaching identity data, fields
		/// and a password. It applies the same email and phone checks as Register, and these also
		/// return silently. KiiUser.CurrentUser must be set before the call.
		/// </summary>
		public static void RegisterPseudoAsRealUser(string username, string password, string email, string phone, string country)
		{
			if (bDebug) { VLog.log ("External Data - Register Pseudo User - U: " + username + ", E: " + email + ", P: " + phone + ", C: " + country); }

			if (email == null || email == string.Empty)
			{
				VLog.error("Kii Register Pseudo User - Need Valid Email!!");
				return;
			}

			if (bUsePhone)
			{
				if (phone == null || phone == string.Empty)
				{
					VLog.error("Kii Register Pseudo User - Need Valid Phone Number!!");
					return;
				}
			}

			KiiUser pseudoUser = KiiUser.CurrentUser;

			IdentityData.Builder identityBuilder = IdentityData.Builder.CreateWithName (username);
			IdentityData identityData;

			if (bUsePhone) {
				identityData = identityBuilder.WithEmail (email).WithPhone(phone).Build ();
			} else {
				identityData = identityBuilder.WithEmail (email).Build ();
			}

			if (bDebug) { VLog.log ("External Data - Register Pseudo User - U: " + username + ", E: " + email); }

			UserFields fields = new UserFields ();
			fields [USER_ENVIRONMENT] = "LIVE";

			if (country != null && country != string.Empty)
			{
				fields.Country = country;
			}

			pseudoUser.PutIdentity(identityData, fields, password, delegate(KiiUser user,
				System.Exception exception) {
				if(exception == null) {
					if (bDebug) { VLog.log ("Register Pseudo User completed"); }

					// The environment is set on the returned user as well as in fields. The Update
					// below then resends identity and fields and is not awaited.
					user[USER_ENVIRONMENT] = "LIVE";

					user.Update(identityData, fields, delegate(KiiUser user2, Exception e2){
						if (e2 != null)
						{
							VLog.error("Can't Update User: {0}", e2.ToString());
						}
					});

					if (userRegisteredEvent != null)
					{
						userRegisteredEvent (GetCurrentUsername ());
					}

					// AccountManager learns of the new name only after listeners have been told.
					SingletonComponent<AccountManager>.Instance.AccountRegistered(username);
				} else {
					VLog.error("Register failed : {0}", exception.ToString());

					if (userRegisterFailedEvent != null)
					{
						userRegisterFailedEvent ();
					}
				}
			});

			if (bDebug) { VLog.log ("External Data - Register - U: " + username + ", E: " + email); }
		}

		public static void RegisterAsPseudoUser()
		{
			if (bDebug) { VLog.log ("External Data - RegisterAsPseudoUser"); }

			UserFields fields = new UserFields ();

			// The account is created with empty fields; the outcome reaches callers only through
			// the pseudo-user events.
			KiiUser.RegisterAsPseudoUser (fields, delegate (KiiUser pseudoUser, Exception e) {
				if (e != null) {
					VLog.error("Can't Register Pseudo User: {0}", e.ToString());

					if (pseudoUserRegisterFailedEvent != null)
					{
						pseudoUserRegisterFailedEvent ();
					}
					return;
				}

				if (pseudoUserRegisteredEvent != null)
				{
					pseudoUserRegisteredEvent ();
				}
			});
		}

		/// <summary>
		/// The pseudo logged-in event fires once the token login has succeeded; a failed login
		/// raises userLogInFailedWithTokenEvent instead.
		/// </summary>
		public static void LogInPseudoUserWithToken ()
		{
			if (bDebug) { VLog.log ("External Data - LogInPseudoUserWithToken"); }

			Debug.LogError ("PSEUDO LOGIN");

			// Logs in again with the access token the SDK already holds for the current session.
			KiiUser.LoginWithToken (KiiUser.AccessToken, delegate(KiiUser user, System.Exception e) {
				if (e != null) {
					VLog.error("Can't Login Pseudo User: {0}", e.ToString());

					if (userLogInFailedWithTokenEvent != null)
					{
						userLogInFailedWithTokenEvent ();
					}
					return;
				}

				if (pseudoUserLoggedInEvent != null)
				{
					pseudoUserLoggedInEvent ();
				}
			});
		}

		public static bool IsPseudoUser()
		{
			if (KiiUser.CurrentUser != null)
			{
				return KiiUser.CurrentUser.IsPseudoUser;
			}

			return false;
		}

		public static void VerifyPhone(string code)
		{
			// A signed-in user is required. Both result events carry the current username, not the
			// code.
			KiiUser user = GetCurrentUser();
			if (bDebug) { VLog.log ("External Data - Verify Phone - Code: " + code); }

			user.VerifyPhone(code, delegate(KiiUser verifiedUser,
				System.Exception exception) {
				if(exception != null) {
					if (bDebug) { VLog.error ("External Data - Verify Phone - Error Validating Code: " + code); }

					if (userPhoneCodeFailedEvent != null)
					{
						userPhoneCodeFailedEvent (GetCurrentUsername ());
					}
				} else {
					if (bDebug) { VLog.error ("External Data - Verify Phone - Validated Code: " + code); }

					if (userPhoneCodeVerifiedEvent != null)
					{
						userPhoneCodeVerifiedEvent (GetCurrentUsername ());
					}
				}
			});
		}

		public static void FindUserByUserName(string username)
		{
			KiiUser.FindUserByUserName(username, delegate(KiiUser user, Exception e) {
				// Any lookup error is reported exactly like a name that does not exist, so
				// listeners cannot tell a network failure from an unused name.
				if(e == null) {
					if (bDebug) { VLog.log ("Find user completed: S[{0}] F[{1}]", username, user.Username); }

					if (user != null)
					{
						if (usernameFoundEvent != null)
						{
							usernameFoundEvent (user);
						}
					}
					else
					{
						if (usernameNotFoundEvent != null)
						{
							usernameNotFoundEvent ();
						}
					}

				} else{
					if (bDebug) { VLog.log("Find user by username failed : " + e.ToString()); }
					if (usernameNotFoundEvent != null)
					{
						usernameNotFoundEvent ();
					}
				}
			});
		}

		public static void FindUserByEmail(string email)
		{
			// Same flow as the username lookup, but the found event carries no user.
			KiiUser.FindUserByEmail(email, delegate(KiiUser user, Exception e) {
				if(e == null) {
					if (bDebug) { VLog.log ("Find user completed: S[{0}] F[{1}]", email, user.Email); }

					if (user != null)
					{
						if (emailFoundEvent != null)
						{
							emailFoundEvent ();
						}
					}
					else
					{
						if (emailNotFoundEvent != null)
						{
							emailNotFoundEvent ();
						}
					}
				} else{
					if (bDebug) { VLog.log("Find user by email failed : " + e.ToString()); }

					if (emailNotFoundEvent != null)
					{
						emailNotFoundEvent ();
					}
				}
			});
		}

		public static void FindUserByPhone(string phone)
		{
			KiiUser.FindUserByPhone(phone, delegate(KiiUser user, Exception e) {
				if(e == null) {
					if (bDebug) { VLog.log ("Find user completed: S[{0}] F[{1}]", phone, user.Phone); }

					if (user != null)
					{
						if (phoneFoundEvent != null)
						{
							phoneFoundEvent ();
						}
					}
					else
					{
						if (phoneNotFoundEvent != null)
						{
							phoneNotFoundEvent ();
						}
					}
				} else{
					if (bDebug) { VLog.log("Find user by phone failed : " + e.ToString()); }

					if (phoneNotFoundEvent != null)
					{
						phoneNotFoundEvent ();
					}
				}
			});
		}

		public static void ChangePassword(string currentPassword, string newPassword)
		{
			if (bDebug) { VLog.log ("External Data - ChangePassword"); }

			// The SDK call takes the new password first and the current one second, the reverse of
			// this method's parameters.
			KiiUser.ChangePassword(newPassword, currentPassword,
				delegate(Exception exception) {
					if(exception == null) {

						if (bDebug) { VLog.log ("External Data - ChangePassword - SUCCESS"); }

						if (passwordChangedEvent != null)
						{
							passwordChangedEvent ();
						}
					}
					else
					{
						if (bDebug) { VLog.log ("External Data - ChangePassword - FAIL: {0}", exception.ToString()); }

						if (passwordChangeFailedEvent != null)
						{
							passwordChangeFailedEvent ();
						}
					}
				}
			);
		}

		public static void ResetPassword(string email)
		{
			if (bDebug) { VLog.log ("External Data - ResetPassword - Email: {0}", email); }

			KiiUser.ResetPassword(email,
				delegate(Exception exception) {
					if(exception == null) {
						if (bDebug) { VLog.log ("External Data - ResetPassword - SUCCESS"); }

						if (passwordResetEvent != null)
						{
							passwordResetEvent ();
						}

					}
					else
					{
						if (bDebug) { VLog.log ("External Data - ResetPassword - FAIL: {0}", exception.ToString()); }

						if (passwordResetFailedEvent != null)
						{
							passwordResetFailedEvent ();
						}
					}
				}
			);
		}

		public static void LogOut()
		{
			// AccountManager logs out first. The UTKN preference is then cleared and saved at
			// once, so the empty value persists even if the app quits before a later save.
			SingletonComponent<AccountManager>.Instance.Logout (false);

			PlayerPrefs.SetString ("UTKN", string.Empty);
			PlayerPrefs.Save ();

			if (userLoggedOutEvent != null)
			{
				userLoggedOutEvent ();
			}
		}

		/// <summary>
		/// Reached through the push plugin's subscription, which UninstallPushRegistration removes.
		/// </summary>
		public static void OnPushMessageReceived(ReceivedMessage message)
		{
			if (pushMessageReceivedEvent != null)
			{
				pushMessageReceivedEvent (message);
			}

			Debug.LogError ("PUSH MESSAGE RECEIVED IN UNITY");
		}

		public static void RegisterPushInstallation()
		{
		}

		/// <summary>
		/// Runs only on Android or iOS players with a plugin present. It uninstalls the server-side
		/// installation for kiiPushToken, then, whatever that step's error, unregisters the device.
		/// On success it unsubscribes the message handler and, if asked, calls
		/// RegisterPushInstallation.
		/// </summary>
		public static void UninstallPushRegistration(bool doReinstall)
		{
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if (kiiPushPlugin != null)
				{
					KiiUser.PushInstallation().Uninstall(kiiPushToken, KiiPushInstallation.DeviceType.IOS, new KiiPushInstallationCallback(delegate(Exception e) {

						//push uninstall for device
						kiiPushPlugin.UnregisterPush(new KiiPushPlugin.KiiUnregisterPushCallback(delegate(Exception e1){

							if(e1 == null) {
								if(bDebug) { VLog.log("##~~## push UN-installation SUCCESS"); }
								kiiPushPlugin.OnPushMessageReceived -= OnPushMessageReceived;

								if (doReinstall)
								{
									RegisterPushInstallation ();
								}
							} else {
								if(bDebug) { VLog.log("##~~## push UN-installation failed: {0}", e1.ToString()); }
							}
						}));
					}));
				}
			}
		}

		public static bool IsValidUserName(string name)
		{
			return KiiUser.IsValidUserName(name);
		}

		public static bool IsValidEmail(string email)
		{
			return KiiUser.IsValidEmail(email);
		}

		public static bool IsValidPhone(string phone)
		{
			return KiiUser.IsValidPhone(phone);
		}

		public static bool IsValidPassword(string password)
		{
			return KiiUser.IsValidPassword(password);
		}

		/// <summary>
		/// Also false when nobody is signed in, so callers cannot tell that case from an unverified
		/// email.
		/// </summary>
		public static bool IsEmailVerified()
		{
			if (KiiUser.CurrentUser != null)
			{
				return KiiUser.CurrentUser.EmailVerified;
			}

			return false;
		}

		public static bool IsUserEmailVerified(KiiUser user)
		{
			if (user != null)
			{
				return user.EmailVerified;
			}

			return false;
		}

		/// <summary>
		/// Reloads the current user from the server. The callback drops both the result and any
		/// error, so callers get no completion signal.
		/// </summary>
		public static void Refresh()
		{
			if (KiiUser.CurrentUser != null)
			{
				KiiUser.CurrentUser.Refresh(delegate(KiiUser refreshedUser, Exception e) {

					if (e != null)
					{
						return;
					}
				});
			}
		}

		/// <summary>
		/// Attaches the user's server code to the account before calling the endpoint. The endpoint
		/// runs once the add has answered, so the server sees the code.
		/// </summary>
		public static void RunServerExtension(string endpoint, Dictionary<string, string> requestParams)
		{
			AddUserServerCode (delegate() {
				KiiRunServerExtension (endpoint, requestParams);
			});
		}

		/// <summary>
		/// Shows the busy UI, puts every key and value pair into a JSON argument and executes the
		/// endpoint. Every outcome, error or not, ends with RemoveUserServerCode.
		/// </summary>
		private static void KiiRunServerExtension(string endpoint, Dictionary<string, string> requestParams)
		{
			if (bDebug) { VLog.log ("External Data - KiiRunServerExtensionTest - Endpoint: {0}", endpoint); }

			SingletonComponent<Manager>.Instance.uiMan.Busy = true;

			KiiServerCodeEntry entry = Kii.ServerCodeEntry(endpoint);
			JsonObject parameters = new JsonObject();

			foreach(KeyValuePair<string,string> param in requestParams)
			{
				parameters.Put(param.Key,param.Value);

				if (bDebug) { VLog.log (param.Key + ": " + param.Value); }
			}

			KiiServerCodeEntryArgument arg;
			arg = KiiServerCodeEntryArgument.NewArgument(parameters);

			VLog.log ("External Data - KiiRunServerExtensionTest - Executing ...");

			entry.Execute(arg, new KiiServerCodeEntryCallback(delegate (
				KiiServerCodeEntry retEntry,
				KiiServerCodeEntryArgument args,
				KiiServerCodeExecResult result,
				Exception e) {

				if(e != null)
				{
					VLog.error ("External Data - Server Code - Error: {0}", e);
					// On an SDK error, the exception goes to AccountManager's handler before
					// listeners hear of it.
					SingletonComponent<AccountManager>.Instance.KiiErrorHandler (e);

					if (serverExtensionErrorEvent != null)
					{
						serverExtensionErrorEvent ();
					}

					RemoveUserServerCode ();
					return;
				}

				JsonObject returnedValues = result.ReturnedValue;

				string returnedValue = returnedValues.GetString("returnedValue");

				VLog.log ("External Data - Server Code - Returned Value: {0}", result.ReturnedValue.ToString());

				// Failure is detected by substring. A returned "OK" completes with "OK", while
				// "[Error] limit" raises the error event.
				if (returnedValue.Contains("[Error]"))
				{
					Debug.LogError("Server extension error: " + returnedValue);

					if (serverExtensionErrorEvent != null)
					{
						serverExtensionErrorEvent ();
					}
				}
				else 
				{
					if (serverExtensionCompletedEvent != null)
					{
						serverExtensionCompletedEvent (returnedValue);
					}
				}

				RemoveUserServerCode ();
			}));
		}

		//SERIALISED DATA
		public static double GetAsDouble(SerialisedData obj, string objName)
		{
			if (obj != null && obj[objName] != null)
			{
				string typeStr = obj[objName].GetType().ToString();

				if (typeStr == "System.Int32")
				{
					Debug.LogError("Warning: Int casted to a double");
					return obj.GetInt (objName);
				}
				else if (typeStr == "System.Double")
				{
					return obj.GetDouble(objName);
				}
				else if (typeStr == "System.String")
				{
					return Double.Parse(obj.GetString(objName));
				}
				else
				{
					VLog.error("GetAsDouble - Type not Valid: " + typeStr);
				}
			}

			return 0.0;
		}

		/// <summary>
		/// Like GetAsDouble, but it also accepts Single, and Double is narrowed to float. For
		/// example, 0.1 becomes the nearest float, about 0.100000001.
		/// </summary>
		public static float GetAsFloat(SerialisedData obj, string objName)
		{
			if (obj != null && obj[objName] != null)
			{
				string typeStr = obj[objName].GetType().ToString();

				if (typeStr == "System.Int32")
				{
					Debug.LogError("Warning: Int casted to a float: " + (obj is KiiSerialisedData).ToString());
					return obj.GetInt (objName);
				}
				else if (typeStr == "System.Double")
				{
					return (float)obj.GetDouble(objName);
				}
				else if (typeStr == "System.Single")
				{
					return (float)obj.GetSingle(objName);
				}
				else if (typeStr == "System.String")
				{
					return float.Parse(obj.GetString(objName));
				}
				else
				{
					VLog.error("GetAsFloat - Type not Valid: " + typeStr);
				}
			}

			return 0;
		}

		/// <summary>
		/// Only strings pass. Other types are logged and, like missing values, return String.Empty
		/// rather than null.
		/// </summary>
		public static string GetAsString(SerialisedData obj, string objName)
		{
			if (obj != null && obj[objName] != null)
			{
				string typeStr = obj[objName].GetType().ToString();

				if (typeStr == "System.String")
				{
					return obj.GetString(objName);
				}
				else
				{
					VLog.error("GetAsString - Type not Valid: " + typeStr);
				}
			}

			return String.Empty;
		}

		/// <summary>
		/// The cast truncates doubles toward zero: 2.9 gives 2 and -2.9 gives -2. Strings go
		/// through int.Parse, which throws on "2.5".
		/// </summary>
		public static int GetAsInt(SerialisedData obj, string objName)
		{
			if (obj != null && obj[objName] != null)
			{
				string typeStr = obj[objName].GetType().ToString();

				if (typeStr == "System.Int32")
				{
					return obj.GetInt(objName);
				}
				else if (typeStr == "System.Double")
				{
					return (int)obj.GetDouble(objName);
				}
				else if (typeStr == "System.String")
				{
					return int.Parse(obj.GetString(objName));
				}
				else
				{
					VLog.error("GetAsInt - Type not Valid: " + typeStr);
				}
			}

			return 0;
		}

		/// <summary>
		/// Numbers are false only when exactly zero, so 0.5 is true. Strings must read "true" or
		/// "false" (any case), or bool.Parse throws. obj must be non-null and the key present,
		/// since the value's type is read immediately.
		/// </summary>
		public static bool GetAsBool(SerialisedData obj, string objName)
		{
			string typeStr = obj[objName].GetType().ToString();

			if (typeStr == "System.Boolean")
			{
				return obj.GetBoolean(objName);
			}
			else if (typeStr == "System.Int32")
			{
				return obj.GetInt(objName) == 0 ? false : true;
			}
			else if (typeStr == "System.Double")
			{
				return obj.GetDouble(objName) == 0.0 ? false : true;
			}
			else if (typeStr == "System.String")
			{
				return bool.Parse(obj.GetString (objName));
			}
			else
			{
				VLog.error("GetAsBool - Type not Valid: " + typeStr);
			}

			return false;
		}

		/// <summary>
		/// Accepts only a value stored as a string and hands it to GetByteArray. As with GetAsBool,
		/// the key must exist.
		/// </summary>
		public static byte[] GetAsByteArray(SerialisedData obj, string objName)
		{
			string typeStr = obj[objName].GetType().ToString();

			if (typeStr == "System.String")
			{
				return obj.GetByteArray(objName);
			}
			else
			{
				VLog.error("GetAsByteArray - Type not Valid: " + typeStr);
			}

			return null;
		}

		public static bool KeyExists(SerialisedData obj, string objName)
		{
			return obj.Has(objName);
		}

		/// <summary>
		/// Always returns true. Results arrive only through loadCB or failLoadCB, and
		/// AccountManager's current username decides whose data is read.
		/// </summary>
		public static bool LoadObjectData(string bucketName, string dataName, Action<SerialisedData> loadCB, Action failLoadCB, bool secondLoad = false, bool forceOnline = false)
		{
			if (bDebug) { VLog.log ("ExternalData - Load Object Data - User: {2}, Bucket: {0}, Object Name: {1}", bucketName, dataName, SingletonComponent<AccountManager>.Instance.CurrentUsername);	}

			SingletonComponent<AccountManager>.Instance.LoadObjectData (SingletonComponent<AccountManager>.Instance.CurrentUsername, bucketName , dataName, loadCB, failLoadCB, secondLoad, forceOnline);
			return true;
		}

		public static bool SaveObjectData(string bucketName, string dataName, Action<SerialisedData> saveCB, Action saveEvent, bool forceOnline = false)
		{
			if (bDebug) { VLog.log ("ExternalData - Save Object Data - Bucket: " + bucketName + "Name: " + dataName); }

			return SingletonComponent<AccountManager>.Instance.SaveObjectData (SingletonComponent<AccountManager>.Instance.CurrentUsername, bucketName , dataName, saveCB, saveEvent, forceOnline);
		}

		public static bool SaveObject(SerialisedData obj, Action saveEvent)
		{
			if (bDebug) { VLog.log ("ExternalData - SaveObject: {0}", obj.GetName ());  }

			return SingletonComponent<AccountManager>.Instance.SaveObject (obj, saveEvent);
		}

		/// <summary>
		/// Passes null for the user, object name and failure callback, so only loadCB can report
		/// back.
		/// </summary>
		public static bool LoadAppObjectData(string bucketName, Action<SerialisedData> loadCB, bool secondLoad = false)
		{
			if (bDebug) { VLog.log ("ExternalData - Load App Object Data - Bucket Name: " + bucketName); }

			SingletonComponent<AccountManager>.Instance.LoadObjectData (null, bucketName, null, loadCB, null, secondLoad);

			return true;
		}

		//Server Code
		private static void AddUserServerCode(Action doneCB)
		{
			// With no server code configured, control falls through to doneCB at the end. With a
			// code but no signed-in user, the add-failed event fires and doneCB still runs, so the
			// endpoint is then called without the code.
			if (DataSecurity.Instance.ServerCode != null && DataSecurity.Instance.ServerCode != string.Empty) 
			{
				if (bDebug) { VLog.log ("Adding User Server Code"); }

				UserFields userFields = new UserFields ();
				userFields ["SC"] = DataSecurity.Instance.ServerCode;

				if (KiiUser.CurrentUser == null)
				{
					if (userServerCodeAddFailedEvent != null)
					{
						userServerCodeAddFailedEvent ();
					}
				}
				else
				{
					//Turn off caching since we want this
					//function to make an online call
					SingletonComponent<AccountManager>.Instance.UseOfflineCache (false);

					// doneCB runs once the update has answered, whether it failed or not.
					KiiUser.CurrentUser.Update (null, userFields, delegate(KiiUser user, Exception e) {
						if (e != null)
						{
							VLog.error ("Error Adding User Server Code");

							if (userServerCodeAddFailedEvent != null)
							{
								userServerCodeAddFailedEvent ();
							}
						}
						else
						{
							if (bDebug) { VLog.log ("Added User Server Code"); }

							if (userServerCodeAddedEvent != null)
							{
								userServerCodeAddedEvent ();
							}
						}

						doneCB ();
					});
					// Returns here so the doneCB below the block is not run a second time.
					return;
				}
			}

			doneCB ();
		}

		/// <summary>
		/// Deletes the SC field from the user on the server, then turns the offline cache back on.
		/// This happens whether the update worked or not, and at once when no user is signed in,
		/// undoing AddUserServerCode's UseOfflineCache(false).
		/// </summary>
		private static void RemoveUserServerCode()
		{
			if (bDebug) { VLog.log ("Removing User Server Code ..."); }

			UserFields userFields = new UserFields ();
			userFields.RemoveFromServer ("SC");

			if (KiiUser.CurrentUser == null)
			{
				if (userServerCodeRemoveFailedEvent != null)
				{
					userServerCodeRemoveFailedEvent ();
				}

				SingletonComponent<AccountManager>.Instance.UseOfflineCache (true);
			}
			else
			{
				KiiUser.CurrentUser.Update (null, userFields, delegate(KiiUser user, Exception e) {
					if (e != null)
					{
						VLog.error ("Error Removing User Server Code");
						
						if (userServerCodeRemoveFailedEvent != null)
						{
							userServerCodeRemoveFailedEvent ();
						}
					}
					else
					{
						if (bDebug) { VLog.log ("Removed User Server Code"); }
						
						if (userServerCodeRemovedEvent != null)
						{
							userServerCodeRemovedEvent ();
						}
					}

					SingletonComponent<AccountManager>.Instance.UseOfflineCache (true);
				});
			}
		}

		/// <summary>
		/// Uploads a postcard image in three async steps (create object, upload body, publish with
		/// expiry), chained through static events so each step starts only after the previous
		/// callback succeeds. A failing step ends the share: pfDel gets a null URL and the handlers
		/// added here are removed.
		/// </summary>
		public static void PostcardShareBody(byte[] imageData, fbPostFeedDelagate pfDel)
		{
			// These handlers are removed once the share publishes or fails. Calling this again
			// before that adds them a second time, and each later step then fires once per
			// subscription.
			postcardShareUploadBodyEvent += OnPostcardUploadBody;
			postcardSharePublishBodyEvent += OnPostcardPublishBody;

			// Creates an empty object in the PostcardShare bucket; the image becomes its body in
			// the next step.
			postcardObj = Kii.Bucket("PostcardShare").NewKiiObject();

			postcardObj.Save(delegate(KiiObject savedObj, Exception e) 
			{
				if (e != null)
				{
					OnPostcardShareFailed (pfDel);
					return;
				}

				if (postcardShareUploadBodyEvent != null)
				{
					postcardShareUploadBodyEvent (imageData, pfDel);
				}
			});
		}

		private static void OnPostcardUploadBody(byte[] imageData, fbPostFeedDelagate pfDel)
		{
			MemoryStream imageDataStream = new System.IO.MemoryStream (imageData);

			// The content type is fixed as JPEG, whatever format imageData actually holds. The
			// progress callback does nothing.
			postcardObj.UploadBody("image/jpeg", imageDataStream, delegate(KiiObject uploadedObj, Exception e){
				if (e != null)
				{
					OnPostcardShareFailed (pfDel);
					return;
				}

				if (postcardSharePublishBodyEvent != null)
				{
					postcardSharePublishBodyEvent (imageData, pfDel);
				}
			}, delegate(KiiObject uploadingObj, float progress){
			});
		}

		private static void OnPostcardPublishBody(byte[] imageData, fbPostFeedDelagate pfDel)
		{
			// 7 * 24 * 60 * 60 = 604800 seconds, the lifetime given to the published body URL.
			int expirationInSeconds = 7 * 24 * 60 * 60;	//7 Days in seconds

			postcardObj.PublishBodyExpiresIn(expirationInSeconds, delegate(KiiObject publishedObj, String url, Exception e) {
				if (e != null)
				{
					OnPostcardShareFailed (pfDel);
					return;
				}

				// On success the caller receives the public URL, and only then are the share's
				// handlers removed.
				pfDel (url);

				postcardShareUploadBodyEvent -= OnPostcardUploadBody;
				postcardSharePublishBodyEvent -= OnPostcardPublishBody;
			}); 
		}

		// A failed step removes the share's handlers and tells the caller with a null URL.
		private static void OnPostcardShareFailed(fbPostFeedDelagate pfDel)
		{
			postcardShareUploadBodyEvent -= OnPostcardUploadBody;
			postcardSharePublishBodyEvent -= OnPostcardPublishBody;

			pfDel (null);
		}
	}
}
