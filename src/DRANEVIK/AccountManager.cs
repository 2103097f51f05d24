using System;
using System.IO;
using UnityEngine;
using KiiCorp.Cloud.Storage;

namespace DRANEVIK
{
	/// <summary>
	/// The wrapper around the Kii account and the offline cache. The signed-in account is stored on
	/// the device (its name and token), so a later start can sign in again, or go on offline with
	/// the stored name. Object data is kept as an encrypted device file per user, bucket and name
	/// (OfflineSerialisedData) and online in the user's bucket (or the app's, for a null user) as
	/// the object whose VME_OBJ_NAME is the data name.
	/// </summary>
	public class AccountManager : SingletonComponent<AccountManager>
	{
		public enum FailureReason
		{
			InvalidCredentials,
			Network,
		}

		public static event Action fatalErrorEvent;

		private static string ACCOUNT_KEY = "UACC";
		private static string TOKEN_KEY = "UTKN";

		private bool mOnline = true;
		private bool mUseCache = true;
		private int mErrorCount = 0;

		/// <summary>
		/// The signed-in user's name, else the stored account's, else null.
		/// </summary>
		public string CurrentUsername
		{
			get
			{
				KiiUser user = KiiUser.CurrentUser;
				if (user != null)
				{
					Remember(user);
					return user.Username;
				}
				return AutoLogin();
			}
		}

		/// <summary>
		/// Signed in and no network error since the last call that reached the server.
		/// </summary>
		public bool CurrentlyOnline
		{
			get { return KiiUser.CurrentUser != null && mOnline; }
		}

		/// <summary>
		/// The stored account to sign in with, or null when there is none.
		/// </summary>
		public string AutoLogin()
		{
			string account = PlayerPrefs.GetString(ACCOUNT_KEY, string.Empty);
			return account == string.Empty ? null : account;
		}

		// A user signed in by any path becomes the stored account.
		private void Remember(KiiUser user)
		{
			if (user.Username != null && user.Username != PlayerPrefs.GetString(ACCOUNT_KEY, string.Empty))
			{
				AccountRegistered(user.Username);
			}
		}

		public void AccountRegistered(string username)
		{
			PlayerPrefs.SetString(ACCOUNT_KEY, username ?? string.Empty);
			if (KiiUser.CurrentUser != null)
			{
				PlayerPrefs.SetString(TOKEN_KEY, KiiUser.AccessToken);
			}
			PlayerPrefs.Save();
		}

		public void LogIn(string username, string password, Action onSuccess, Action<FailureReason> onFail)
		{
			KiiUser.LogIn(username, password, delegate(KiiUser user, Exception e)
			{
				if (e != null)
				{
					VLog.error("AccountManager - LogIn - Error: {0}", e);
					KiiErrorHandler(e);

					if (onFail != null)
					{
						onFail(e is NetworkException ? FailureReason.Network : FailureReason.InvalidCredentials);
					}
					return;
				}

				ConnectionRefreshed();
				AccountRegistered(user.Username);

				if (onSuccess != null)
				{
					onSuccess();
				}

				ExternalData.FireLoggedInEvent(user.Username);
			});
		}

		/// <summary>
		/// Signs out and forgets the stored account; clearCache also deletes its device files.
		/// </summary>
		public void Logout(bool clearCache)
		{
			if (clearCache)
			{
				ClearCache();
			}

			KiiUser.LogOut();

			PlayerPrefs.SetString(ACCOUNT_KEY, string.Empty);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Deletes the current account's device files.
		/// </summary>
		public static void ClearCache()
		{
			string username = Instance.CurrentUsername;
			if (username == null || username == string.Empty)
			{
				return;
			}

			string directory = OfflineSerialisedData.rootDirectory + username;
			if (Directory.Exists(directory))
			{
				Directory.Delete(directory, true);
			}
		}

		/// <summary>
		/// A network error marks the app offline; the server refusing the signed-in user (401) is a
		/// fatal error.
		/// </summary>
		public void KiiErrorHandler(Exception e)
		{
			mErrorCount++;

			VLog.error("AccountManager - Kii error: {0}", e.Message);

			if (e is NetworkException)
			{
				mOnline = false;
			}
			else if (e is CloudException && ((CloudException)e).Status == 401)
			{
				if (fatalErrorEvent != null)
				{
					fatalErrorEvent();
				}
			}
		}

		public void ConnectionRefreshed()
		{
			mOnline = true;
		}

		/// <summary>
		/// Off: loads go to the server first, not to the device file.
		/// </summary>
		public void UseOfflineCache(bool on)
		{
			mUseCache = on;
		}

		/// <summary>
		/// The user's bucket of that name, or the app's for a null or empty user.
		/// </summary>
		public KiiBucket getBucket(string username, string bucketName)
		{
			if (username == null || username == string.Empty)
			{
				return Kii.Bucket(bucketName);
			}

			if (KiiUser.CurrentUser == null)
			{
				return null;
			}

			return KiiUser.CurrentUser.Bucket(bucketName);
		}

		// App data can always be tried online; a user's data needs that user signed in.
		private bool CanGoOnline(string username)
		{
			return username == null || username == string.Empty || KiiUser.CurrentUser != null;
		}

		// The device file, or null when there is none.
		private OfflineSerialisedData ReadDevice(string username, string bucketName, string dataName)
		{
			OfflineSerialisedData data = new OfflineSerialisedData(username, bucketName, dataName);
			return data.Load() ? data : null;
		}

		/// <summary>
		/// Loads one object: the device file first, then the server when the file is missing (or
		/// always, with secondLoad). With secondLoad the callbacks fire twice: once for the device
		/// file (onLoad, or onFail when it is missing) and once for the server. forceOnline, or the
		/// offline cache turned off, asks the server first and falls back to the device file. A null
		/// dataName takes the bucket's first object. The object found online is written to the device.
		/// </summary>
		public void LoadObjectData(string username, string bucketName, string dataName, Action<SerialisedData> onLoad, Action onFail, bool secondLoad, bool forceOnline = false)
		{
			bool onlineFirst = forceOnline || !mUseCache;

			if (!onlineFirst)
			{
				OfflineSerialisedData local = ReadDevice(username, bucketName, dataName);
				if (local != null)
				{
					onLoad(local);

					if (!secondLoad)
					{
						return;
					}
				}
				else if (secondLoad && onFail != null)
				{
					onFail();
				}
			}

			KiiSerialisedData online = LoadOnline(username, bucketName, dataName);
			if (online != null)
			{
				onLoad(online);
				return;
			}

			if (onlineFirst)
			{
				OfflineSerialisedData local = ReadDevice(username, bucketName, dataName);
				if (local != null)
				{
					onLoad(local);
					return;
				}
			}

			if (onFail != null)
			{
				onFail();
			}
		}

		private KiiSerialisedData LoadOnline(string username, string bucketName, string dataName)
		{
			if (!CanGoOnline(username))
			{
				return null;
			}

			KiiQuery query = null;
			if (dataName != null && dataName != string.Empty)
			{
				query = new KiiQuery(KiiClause.Equals(OfflineSerialisedData.OBJ_NAME, dataName));
			}

			KiiSerialisedData found = null;
			getBucket(username, bucketName).Query(query, delegate(KiiQueryResult<KiiObject> result, Exception e)
			{
				if (e != null)
				{
					KiiErrorHandler(e);
					return;
				}

				ConnectionRefreshed();

				if (result.Count > 0)
				{
					found = new KiiSerialisedData(result[0], username, bucketName, dataName);
					found.SaveOffline();
				}
			});
			return found;
		}

		/// <summary>
		/// fill sets the values on the stored object (device file, or a new one), which is then
		/// written to the device and, when possible, to the server. onSaved runs once it is saved:
		/// on the device, and on the server too when forceOnline. Returns false when the server save
		/// failed, or was needed (forceOnline) but not possible; a forced save then leaves the device
		/// file as it was.
		/// </summary>
		public bool SaveObjectData(string username, string bucketName, string dataName, Action<SerialisedData> fill, Action onSaved, bool forceOnline)
		{
			string file = OfflineSerialisedData.GetFilename(username, bucketName, dataName);
			string kept = forceOnline && File.Exists(file) ? File.ReadAllText(file) : null;
			OfflineSerialisedData data = ReadDevice(username, bucketName, dataName);
			if (data == null)
			{
				data = new OfflineSerialisedData(username, bucketName, dataName);
			}

			fill(data);

			bool saved = Save(data, CanGoOnline(username), forceOnline, onSaved);
			if (!saved && forceOnline)
			{
				if (kept == null)
				{
					File.Delete(file);
				}
				else
				{
					File.WriteAllText(file, kept);
				}
			}
			return saved;
		}

		public bool SaveObject(SerialisedData obj, Action onSaved)
		{
			return Save(obj, KiiUser.CurrentUser != null, false, onSaved);
		}

		private bool Save(SerialisedData data, bool canGoOnline, bool forceOnline, Action onSaved)
		{
			data.SaveOffline();

			bool ok = !forceOnline;
			if (canGoOnline)
			{
				int errors = mErrorCount;
				data.SaveOnline();
				ok = (errors == mErrorCount);
			}

			if (onSaved != null && (ok || !forceOnline))
			{
				onSaved();
			}

			return ok;
		}
	}
}
