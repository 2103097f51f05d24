using UnityEngine;
using System.Collections;
using KiiCorp.Cloud.Storage;

namespace DRANEVIK
{
	/// <summary>
	/// The authentication scene. On eAuthenticate it signs in with the stored account, or on the
	/// first start as a new guest user, loads the profile (Profile, Settings, Avatar) and requests
	/// eHome. A stored account whose sign-in fails goes on offline; a first start that signs nobody
	/// in shows the no-internet pop-up, whose OK tries again.
	/// </summary>
	public class Authenticating : Scene
	{
		// Where AccountManager keeps the stored account's token.
		private static string TOKEN_KEY = "UTKN";

		private static bool offlineMode = false;
		public static bool OfflineMode
		{
			get { return offlineMode; }
		}

		public override void OnStateChange(AppState prevState, AppState newState)
		{
			if (newState == AppState.eAuthenticate)
			{
				StartCoroutine(SignIn());
			}
		}

		IEnumerator SignIn()
		{
			// A frame later, so the state change has finished before the next one is requested.
			yield return null;

			SingletonComponent<LoadingManager>.Instance.State = LoadingState.Authenticating;

			string account = SingletonComponent<AccountManager>.Instance.AutoLogin();
			if (account == null)
			{
				ExternalData.pseudoUserRegisteredEvent += GuestRegistered;
				ExternalData.pseudoUserRegisterFailedEvent += GuestRegisterFailed;
				ExternalData.RegisterAsPseudoUser();
			}
			else
			{
				KiiUser.LoginWithToken(PlayerPrefs.GetString(TOKEN_KEY, string.Empty), (user, e) =>
				{
					offlineMode = (e != null);
					if (offlineMode)
					{
						VLog.log("Authenticating - offline with {0}", account);
					}
					LoadProfile();
				});
			}
		}

		void TryAgain(GameObject obj, string data)
		{
			SingletonComponent<UIManager>.Instance.PopOff();
			StartCoroutine(SignIn());
		}

		void GuestRegisterFailed()
		{
			ExternalData.pseudoUserRegisteredEvent -= GuestRegistered;
			ExternalData.pseudoUserRegisterFailedEvent -= GuestRegisterFailed;
			SingletonComponent<UIManager>.Instance.CreateOneButtonPopUp(Localization.Get("kError"), Localization.Get("kInternetRequired"),
				Localization.Get("kOK"), TryAgain, null, null);
		}

		void GuestRegistered()
		{
			ExternalData.pseudoUserRegisteredEvent -= GuestRegistered;
			ExternalData.pseudoUserRegisterFailedEvent -= GuestRegisterFailed;

			// Stores the account (name and token) for the next start.
			offlineMode = false;
			SingletonComponent<AccountManager>.Instance.AccountRegistered(ExternalData.GetCurrentUsername());

			LoadProfile();
		}

		void LoadProfile()
		{
			SingletonComponent<LoadingManager>.Instance.State = LoadingState.Profile;

			ProfileData.dataLoadedEvent += ProfileLoaded;
			ProfileData.dataFailLoadEvent += ProfileLoaded;
			ProfileData.Load(DranevikProfile.PROFILE_BUCKET_NAME);
		}

		void ProfileLoaded()
		{
			ProfileData.dataLoadedEvent -= ProfileLoaded;
			ProfileData.dataFailLoadEvent -= ProfileLoaded;

			DranevikProfile profile = Dranevik.Instance.GetProfile();

			// A new user has no slot yet: the default male look goes in slot 1.
			if (profile.GetProfileData().usedSlots.Length < 2)
			{
				profile.SetDefaultInventory();
				profile.CreateDranevikData(1, Sex.Male, true);
				profile.SetDranevikData(DranevikDefs.Instance.LoadDranevikData("Dranevik_Male1.json", Sex.Male), DranevikData.CreateSlotName(1));
				profile.GetProfileData().activeSlot = 1;
				profile.Save(true, false);
				// Loaded back as a stored profile is, so its listeners (the level display) hear it.
				ProfileData.Load(DranevikProfile.PROFILE_BUCKET_NAME);
			}

			SingletonComponent<LoadingManager>.Instance.State = LoadingState.Settings;

			SettingsData.dataLoadedEvent += SettingsLoaded;
			SettingsData.dataFailLoadEvent += SettingsLoaded;
			SettingsData.Load(DranevikProfile.PROFILE_BUCKET_NAME);
		}

		void SettingsLoaded()
		{
			SettingsData.dataLoadedEvent -= SettingsLoaded;
			SettingsData.dataFailLoadEvent -= SettingsLoaded;

			SingletonComponent<LoadingManager>.Instance.State = LoadingState.Avatar;

			ProfileData profileData = Dranevik.Instance.GetProfile().GetProfileData();
			for (int i = 1; i < profileData.usedSlots.Length; ++i)
			{
				DranevikData.Load(DranevikProfile.PROFILE_BUCKET_SLOTS, profileData.usedSlots[i] - '0');
			}

			Dranevik.finishedLoadingEquippedAssetsEvent += AvatarLoaded;
			Dranevik.Instance.Init(Dranevik.Instance.GetProfile().GetDranevikData(true).sex);
		}

		void AvatarLoaded()
		{
			Dranevik.finishedLoadingEquippedAssetsEvent -= AvatarLoaded;

			SingletonComponent<LoadingManager>.Instance.State = LoadingState.AllLoaded;
			SingletonComponent<Manager>.Instance.sessionMan.RequestState = AppState.eHome;
		}
	}
}
