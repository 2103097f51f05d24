using KiiCorp.Cloud.Storage;

namespace DRANEVIK
{
	/// <summary>
	/// A user's entry in the user directory bucket (UserManager.BUCKET_DRANEVIK_USERS). A field that
	/// is not set reads as null.
	/// </summary>
	public class User
	{
		public static string USER_FIELD_URI = "user_uri";
		public static string USER_FIELD_NAME = "user_name";
		public static string USER_FIELD_EMAIL = "user_email";

		private KiiObject mObject;

		public User(KiiObject obj)
		{
			mObject = obj;
		}

		public string GetUsername()
		{
			return mObject.GetString(USER_FIELD_NAME, null);
		}

		public string GetEmail()
		{
			return mObject.GetString(USER_FIELD_EMAIL, null);
		}

		public string GetUri()
		{
			return mObject.GetString(USER_FIELD_URI, null);
		}
	}
}
