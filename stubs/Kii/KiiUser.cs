// Stand-in for the Kii cloud SDK (the game's server, in-process): users, their sign-up, log-in and fields.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace KiiCorp.Cloud.Storage
{
	/// <summary>
	/// CurrentUser is null until a register or log-in succeeds. A guest (pseudo user) gets a
	/// generated username until PutIdentity gives it a real one.
	/// </summary>
	public class KiiUser : KiiBaseObject
	{
		public class Builder
		{
			private KiiUser mUser = new KiiUser();

			internal Builder(string username)
			{
				mUser.mUsername = username;
			}

			public Builder WithEmail(string email)
			{
				mUser.mEmail = email;
				return this;
			}

			public Builder WithPhone(string phone)
			{
				mUser.mPhone = phone;
				return this;
			}

			public KiiUser Build()
			{
				if (!IsValidIdentity(mUser.mUsername, mUser.mEmail, mUser.mPhone))
				{
					throw new ArgumentException("Invalid username, email or phone");
				}
				return mUser;
			}
		}

		private string mId;
		private string mUsername;
		private string mEmail;
		private string mPhone;
		private bool mPseudo;

		private KiiUser()
		{
		}

		private KiiUser(KiiServer.UserRecord record)
		{
			Fill(record);
		}

		private void Fill(KiiServer.UserRecord record)
		{
			mId = record.id;
			mUsername = record.username;
			mEmail = record.email;
			mPhone = record.phone;
			mPseudo = record.pseudo;
			Load(record.fields);
		}

		public static KiiUser CurrentUser
		{
			get { return KiiServer.current; }
		}

		public static string AccessToken
		{
			get { return KiiServer.current == null ? null : KiiServer.current.Record().token; }
		}

		public static Builder BuilderWithName(string username)
		{
			return new Builder(username);
		}

		public static bool IsValidUserName(string username)
		{
			return username != null && Regex.IsMatch(username, @"^[a-zA-Z0-9\-_\.]{3,64}$");
		}

		public static bool IsValidEmail(string email)
		{
			return email != null && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
		}

		public static bool IsValidPhone(string phone)
		{
			return phone != null && Regex.IsMatch(phone, @"^\+?[0-9\-]{6,20}$");
		}

		public static bool IsValidPassword(string password)
		{
			return password != null && Regex.IsMatch(password, @"^[\u0020-\u007E]{4,50}$");
		}

		// Email and phone are optional.
		private static bool IsValidIdentity(string username, string email, string phone)
		{
			return IsValidUserName(username) && (email == null || IsValidEmail(email)) && (phone == null || IsValidPhone(phone));
		}

		public static KiiPushInstallation PushInstallation()
		{
			return new KiiPushInstallation();
		}

		public string Username
		{
			get { return mUsername; }
		}

		public string Displayname
		{
			// Always null in this stub, unlike the Kii SDK, which gives the display name stored
			// for the user.
			get { return null; }
		}

		public string Email
		{
			get { return mEmail; }
		}

		public string Phone
		{
			get { return mPhone; }
		}

		public Uri Uri
		{
			get { return mId == null ? null : new Uri("kiicloud://users/" + mId); }
		}

		public bool EmailVerified
		{
			// Always false in this stub, unlike the Kii SDK, which reports whether the user has
			// confirmed their email address.
			get { return false; }
		}

		public bool IsPseudoUser
		{
			get { return mPseudo; }
		}

		public KiiBucket Bucket(string bucketName)
		{
			return new KiiBucket("users/" + mId + "/", bucketName);
		}

		private KiiServer.UserRecord Record()
		{
			KiiServer.UserRecord record = KiiServer.users.Find(r => r.id == mId);
			if (record == null)
			{
				throw new CloudException(404, "USER_NOT_FOUND");
			}
			return record;
		}

		private static void CheckTaken(KiiServer.UserRecord self, string username, string email, string phone)
		{
			foreach (KiiServer.UserRecord r in KiiServer.users)
			{
				if (r != self && ((username != null && r.username == username) || (email != null && r.email == email) || (phone != null && r.phone == phone)))
				{
					throw new CloudException(409, "USER_ALREADY_EXISTS");
				}
			}
		}

		// A new phone number is sent a verification code.
		private static void SetIdentity(KiiServer.UserRecord record, string username, string email, string phone)
		{
			CheckTaken(record, username, email, phone);
			record.username = username;
			record.email = email;
			if (phone != null && phone != record.phone)
			{
				record.phone = phone;
				record.phoneCode = new Random().Next(100000, 1000000).ToString();
				// No text message goes out in this stub, and the code is only kept in
				// KiiServer.LastVerificationCode, whereas with the Kii SDK the server texts it to
				// the phone.
				KiiServer.LastVerificationCode = record.phoneCode;
			}
		}

		private static void SetIdentity(KiiServer.UserRecord record, IdentityData identity)
		{
			if (identity == null || !IsValidIdentity(identity.mUsername, identity.mEmail, identity.mPhone))
			{
				throw new CloudException(400, "INVALID_INPUT_DATA");
			}
			SetIdentity(record, identity.mUsername, identity.mEmail, identity.mPhone);
		}

		private static void SetPassword(KiiServer.UserRecord record, string password)
		{
			if (!IsValidPassword(password))
			{
				throw new CloudException(400, "INVALID_INPUT_DATA");
			}
			record.password = password;
		}

		// This user's own changes, then the given fields (removals marked by RemoveFromServer too).
		private void Apply(KiiServer.UserRecord record, UserFields fields)
		{
			WriteChanges(record.fields);
			fields.WriteChanges(record.fields);
		}

		private static KiiServer.UserRecord NewRecord()
		{
			KiiServer.UserRecord record = new KiiServer.UserRecord();
			record.id = KiiServer.NewId();
			record.token = Guid.NewGuid().ToString("N");
			return record;
		}

		/// <summary>
		/// On success the user is signed in.
		/// </summary>
		public void Register(string password, KiiUserCallback callback)
		{
			callback(this, KiiServer.Call(delegate
			{
				KiiServer.UserRecord record = NewRecord();
				SetPassword(record, password);
				SetIdentity(record, mUsername, mEmail, mPhone);
				WriteChanges(record.fields);
				KiiServer.users.Add(record);
				Fill(record);
				KiiServer.current = this;
			}));
		}

		/// <summary>
		/// Creates a guest user and signs it in.
		/// </summary>
		public static void RegisterAsPseudoUser(UserFields fields, KiiUserCallback callback)
		{
			KiiUser user = null;
			Exception e = KiiServer.Call(delegate
			{
				KiiServer.UserRecord record = NewRecord();
				record.username = "guest_" + record.id;
				record.pseudo = true;
				fields.WriteChanges(record.fields);
				KiiServer.users.Add(record);
				user = new KiiUser(record);
				KiiServer.current = user;
			});
			callback(user, e);
		}

		private static void Find(Predicate<KiiServer.UserRecord> match, KiiUserCallback callback)
		{
			KiiUser user = null;
			Exception e = KiiServer.Call(delegate
			{
				KiiServer.UserRecord record = KiiServer.users.Find(match);
				if (record == null)
				{
					throw new CloudException(404, "USER_NOT_FOUND");
				}
				user = new KiiUser(record);
			});
			callback(user, e);
		}

		private static void SignIn(Predicate<KiiServer.UserRecord> match, KiiUserCallback callback)
		{
			Find(match, delegate(KiiUser user, Exception e)
			{
				if (user != null)
				{
					KiiServer.current = user;
				}
				callback(user, e);
			});
		}

		/// <summary>
		/// The identifier is the username, email or phone.
		/// </summary>
		public static void LogIn(string identifier, string password, KiiUserCallback callback)
		{
			SignIn(r => !r.pseudo && r.password == password && (r.username == identifier || r.email == identifier || r.phone == identifier), callback);
		}

		public static void LoginWithToken(string token, KiiUserCallback callback)
		{
			SignIn(r => r.token == token, callback);
		}

		public static void LogOut()
		{
			KiiServer.current = null;
		}

		public static void FindUserByUserName(string username, KiiUserCallback callback)
		{
			Find(r => username != null && r.username == username, callback);
		}

		public static void FindUserByEmail(string email, KiiUserCallback callback)
		{
			Find(r => email != null && r.email == email, callback);
		}

		public static void FindUserByPhone(string phone, KiiUserCallback callback)
		{
			Find(r => phone != null && r.phone == phone, callback);
		}

		/// <summary>
		/// Changes the signed-in user's password; the new password comes first.
		/// </summary>
		public static void ChangePassword(string newPassword, string oldPassword, KiiCallback callback)
		{
			callback(KiiServer.Call(delegate
			{
				KiiServer.UserRecord record = KiiServer.current.Record();
				if (record.password != oldPassword)
				{
					throw new CloudException(403, "WRONG_PASSWORD");
				}
				SetPassword(record, newPassword);
			}));
		}

		/// <summary>
		/// Sends a reset email to the user with this email address.
		/// </summary>
		public static void ResetPassword(string email, KiiCallback callback)
		{
			// This stub sends no email and only fails with 404 when no user has the address,
			// whereas with the Kii SDK the server sends the reset email.
			callback(KiiServer.Call(delegate
			{
				if (KiiServer.users.Find(r => email != null && r.email == email) == null)
				{
					throw new CloudException(404, "USER_NOT_FOUND");
				}
			}));
		}

		/// <summary>
		/// Turns the signed-in guest into a full user with a name, email, phone and password.
		/// </summary>
		public void PutIdentity(IdentityData identity, UserFields fields, string password, KiiUserCallback callback)
		{
			callback(this, KiiServer.Call(delegate
			{
				KiiServer.UserRecord record = Record();
				if (!record.pseudo)
				{
					throw new CloudException(403, "Not a pseudo user");
				}
				SetPassword(record, password);
				SetIdentity(record, identity);
				record.pseudo = false;
				Apply(record, fields);
				Fill(record);
			}));
		}

		/// <summary>
		/// identity may be null. Fields marked with RemoveFromServer are deleted.
		/// </summary>
		public void Update(IdentityData identity, UserFields fields, KiiUserCallback callback)
		{
			callback(this, KiiServer.Call(delegate
			{
				KiiServer.UserRecord record = Record();
				if (identity != null)
				{
					SetIdentity(record, identity);
				}
				Apply(record, fields);
				Fill(record);
			}));
		}

		public void Refresh(KiiUserCallback callback)
		{
			callback(this, KiiServer.Call(delegate
			{
				Fill(Record());
			}));
		}

		/// <summary>
		/// Takes the code sent by text message to the user's phone (KiiServer.LastVerificationCode).
		/// </summary>
		public void VerifyPhone(string code, KiiUserCallback callback)
		{
			callback(this, KiiServer.Call(delegate
			{
				KiiServer.UserRecord record = Record();
				if (record.phoneCode == null || record.phoneCode != code)
				{
					throw new CloudException(400, "INVALID_VERIFICATION_CODE");
				}
				record.phoneCode = null;
			}));
		}
	}

	/// <summary>
	/// Custom fields of a user, sent with Register, PutIdentity or Update.
	/// </summary>
	public class UserFields : KiiBaseObject
	{
		public string Country
		{
			set { this["country"] = value; }
		}

		/// <summary>
		/// The key is deleted on the server by the next KiiUser.Update.
		/// </summary>
		public void RemoveFromServer(string key)
		{
			mRemoved.Add(key);
		}
	}

	public class IdentityData
	{
		internal string mUsername;
		internal string mEmail;
		internal string mPhone;

		public class Builder
		{
			private IdentityData mData = new IdentityData();

			public static Builder CreateWithName(string username)
			{
				Builder builder = new Builder();
				builder.mData.mUsername = username;
				return builder;
			}

			public Builder WithEmail(string email)
			{
				mData.mEmail = email;
				return this;
			}

			public Builder WithPhone(string phone)
			{
				mData.mPhone = phone;
				return this;
			}

			public IdentityData Build()
			{
				return mData;
			}
		}
	}
}
