using System;
using KiiCorp.Cloud.Storage;

namespace DRANEVIK
{
	/// <summary>
	/// Base of records kept as cloud objects (Message).
	/// </summary>
	public class ExternalDataWrapper
	{
		private KiiObject mObject;

		public ExternalDataWrapper()
		{
		}

		public ExternalDataWrapper(KiiObject obj)
		{
			mObject = obj;
		}

		protected void SetInt(string key, int value)
		{
			mObject[key] = value;
		}

		public void Set(string key, string value)
		{
			mObject[key] = value;
		}

		/// <summary>
		/// Null when the key has no value.
		/// </summary>
		public string GetString(string key)
		{
			return mObject.GetString(key, null);
		}

		public void Save()
		{
			mObject.Save(delegate(KiiObject obj, Exception e)
			{
				if (e != null)
				{
					VLog.error("ExternalDataWrapper - Save - Error: {0}", e);
					SingletonComponent<AccountManager>.Instance.KiiErrorHandler(e);
				}
			});
		}
	}
}
