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
				if (!IsValidUserName(mUser.mUsername))
				{
					throw new ArgumentException("Invalid username: " + mUser.mUsername);
				}
				if (mUser.mEmail != null && !IsValidEmail(mUser.mEmail))
				{
					throw new ArgumentException("Invalid email: " + mUser.mEmail);
				}
				if (mUser.mPhone != null && !IsValidPhone(mUser.mPhone))
				{
					throw new ArgumentException("Invalid phone: " + mUser.mPhone);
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
			get { return false; }
		}

		public bool IsPseudoUser
		{
			get { return mPseudo; }
		}

		public KiiBucket Bucket(string bucketName)
		{
			if (mId == null)
			{
				throw new InvalidOperationException("The user is not registered");
			}
			return new KiiBucket("users/" + mId + "/", bucketName);
		}

		private KiiServer.UserRecord Record()
		{
			KiiServer.UserRecord record = mId == null ? null : KiiServer.FindUser(r => r.id == mId);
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

		private static void SendPhoneCode(KiiServer.UserRecord record)
		{
			if (record.phone != null)
			{
				record.phoneCode = new Random().Next(100000, 1000000).ToString();
				KiiServer.LastVerificationCode = record.phoneCode;
			}
		}

		private void Apply(KiiServer.UserRecord record, UserFields fields)
		{
			foreach (string key in mChanged)
			{
				record.fields[key] = mFields[key];
			}
			foreach (string key in mRemoved)
			{
				record.fields.Remove(key);
			}
			if (fields != null)
			{
				foreach (string key in fields.mChanged)
				{
					record.fields[key] = fields.mFields[key];
				}
				foreach (string key in fields.mServerRemovals)
				{
					record.fields.Remove(key);
				}
			}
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
			try
			{
				KiiServer.Connect();
				if (mId != null)
				{
					throw new InvalidOperationException("Already registered");
				}
				if (!IsValidPassword(password))
				{
					throw new CloudException(400, "INVALID_INPUT_DATA");
				}
				CheckTaken(null, mUsername, mEmail, mPhone);
				KiiServer.UserRecord record = NewRecord();
				record.username = mUsername;
				record.email = mEmail;
				record.phone = mPhone;
				record.password = password;
				Apply(record, null);
				KiiServer.users.Add(record);
				SendPhoneCode(record);
				Fill(record);
				KiiServer.current = this;
			}
			catch (Exception e)
			{
				callback(this, e);
				return;
			}
			callback(this, null);
		}

		/// <summary>
		/// Creates a guest user and signs it in.
		/// </summary>
		public static void RegisterAsPseudoUser(UserFields fields, KiiUserCallback callback)
		{
			KiiUser user;
			try
			{
				KiiServer.Connect();
				KiiServer.UserRecord record = NewRecord();
				record.username = "guest_" + record.id;
				record.pseudo = true;
				user = new KiiUser(record);
				user.Apply(record, fields);
				KiiServer.users.Add(record);
				user.Fill(record);
				KiiServer.current = user;
			}
			catch (Exception e)
			{
				callback(null, e);
				return;
			}
			callback(user, null);
		}

		private static void SignIn(Predicate<KiiServer.UserRecord> match, KiiUserCallback callback)
		{
			KiiUser user;
			try
			{
				KiiServer.Connect();
				KiiServer.UserRecord record = KiiServer.FindUser(match);
				if (record == null)
				{
					throw new CloudException(400, "invalid_grant");
				}
				user = new KiiUser(record);
				KiiServer.current = user;
			}
			catch (Exception e)
			{
				callback(null, e);
				return;
			}
			callback(user, null);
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
			SignIn(r => token != null && r.token == token, callback);
		}

		public static void LogOut()
		{
			KiiServer.current = null;
		}

		private static void Find(Predicate<KiiServer.UserRecord> match, KiiUserCallback callback)
		{
			KiiUser user;
			try
			{
				KiiServer.Connect();
				KiiServer.UserRecord record = KiiServer.FindUser(match);
				if (record == null)
				{
					throw new CloudException(404, "USER_NOT_FOUND");
				}
				user = new KiiUser(record);
			}
			catch (Exception e)
			{
				callback(null, e);
				return;
			}
			callback(user, null);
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
			try
			{
				KiiServer.Connect();
				if (KiiServer.current == null)
				{
					throw new InvalidOperationException("No user is signed in");
				}
				KiiServer.UserRecord record = KiiServer.current.Record();
				if (record.password != oldPassword)
				{
					throw new CloudException(403, "WRONG_PASSWORD");
				}
				if (!IsValidPassword(newPassword))
				{
					throw new CloudException(400, "INVALID_INPUT_DATA");
				}
				record.password = newPassword;
			}
			catch (Exception e)
			{
				callback(e);
				return;
			}
			callback(null);
		}

		/// <summary>
		/// Sends a reset email to the user with this email address.
		/// </summary>
		public static void ResetPassword(string email, KiiCallback callback)
		{
			try
			{
				KiiServer.Connect();
				if (KiiServer.FindUser(r => email != null && r.email == email) == null)
				{
					throw new CloudException(404, "USER_NOT_FOUND");
				}
			}
			catch (Exception e)
			{
				callback(e);
				return;
			}
			callback(null);
		}

		/// <summary>
		/// Turns the signed-in guest into a full user with a name, email, phone and password.
		/// </summary>
		public void PutIdentity(IdentityData identity, UserFields fields, string password, KiiUserCallback callback)
		{
			try
			{
				KiiServer.Connect();
				KiiServer.UserRecord record = Record();
				if (!mPseudo || KiiServer.current != this)
				{
					throw new CloudException(403, "Not a signed-in pseudo user");
				}
				if (identity == null || !IsValidUserName(identity.mUsername) || (identity.mEmail != null && !IsValidEmail(identity.mEmail))
				    || (identity.mPhone != null && !IsValidPhone(identity.mPhone)) || !IsValidPassword(password))
				{
					throw new CloudException(400, "INVALID_INPUT_DATA");
				}
				CheckTaken(record, identity.mUsername, identity.mEmail, identity.mPhone);
				record.username = identity.mUsername;
				record.email = identity.mEmail;
				record.phone = identity.mPhone;
				record.password = password;
				record.pseudo = false;
				Apply(record, fields);
				SendPhoneCode(record);
				Fill(record);
			}
			catch (Exception e)
			{
				callback(this, e);
				return;
			}
			callback(this, null);
		}

		/// <summary>
		/// identity may be null. Fields marked with RemoveFromServer are deleted.
		/// </summary>
		public void Update(IdentityData identity, UserFields fields, KiiUserCallback callback)
		{
			try
			{
				KiiServer.Connect();
				KiiServer.UserRecord record = Record();
				if (identity != null)
				{
					if (!IsValidUserName(identity.mUsername) || (identity.mEmail != null && !IsValidEmail(identity.mEmail))
					    || (identity.mPhone != null && !IsValidPhone(identity.mPhone)))
					{
						throw new CloudException(400, "INVALID_INPUT_DATA");
					}
					CheckTaken(record, identity.mUsername, identity.mEmail, identity.mPhone);
					record.username = identity.mUsername;
					record.email = identity.mEmail ?? record.email;
					if (identity.mPhone != null && identity.mPhone != record.phone)
					{
						record.phone = identity.mPhone;
						record.phoneVerified = false;
						SendPhoneCode(record);
					}
				}
				Apply(record, fields);
				Fill(record);
			}
			catch (Exception e)
			{
				callback(this, e);
				return;
			}
			callback(this, null);
		}

		public void Refresh(KiiUserCallback callback)
		{
			try
			{
				KiiServer.Connect();
				Fill(Record());
			}
			catch (Exception e)
			{
				callback(this, e);
				return;
			}
			callback(this, null);
		}

		/// <summary>
		/// Takes the code sent by text message to the user's phone.
		/// </summary>
		public void VerifyPhone(string code, KiiUserCallback callback)
		{
			try
			{
				KiiServer.Connect();
				KiiServer.UserRecord record = Record();
				if (record.phoneCode == null || record.phoneCode != code)
				{
					throw new CloudException(400, "INVALID_VERIFICATION_CODE");
				}
				record.phoneVerified = true;
				record.phoneCode = null;
			}
			catch (Exception e)
			{
				callback(this, e);
				return;
			}
			callback(this, null);
		}
	}

	/// <summary>
	/// Custom fields of a user, sent with Register, PutIdentity or Update.
	/// </summary>
	public class UserFields : KiiBaseObject
	{
		internal List<string> mServerRemovals = new List<string>();

		public string Country
		{
			set
			{
				if (value == null || !Regex.IsMatch(value, "^[A-Z]{2}$"))
				{
					throw new ArgumentException("Invalid country: " + value);
				}
				this["country"] = value;
			}
		}

		/// <summary>
		/// The key is deleted on the server by the next KiiUser.Update.
		/// </summary>
		public void RemoveFromServer(string key)
		{
			mServerRemovals.Add(key);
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
