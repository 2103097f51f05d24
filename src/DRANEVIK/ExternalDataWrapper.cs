using System;
using System.Collections.Generic;
using KiiCorp.Cloud.Storage;

namespace DRANEVIK
{
	/// <summary>
	/// Base of records kept as cloud objects (Message). Without an object the values are only kept
	/// in memory and Save logs an error.
	/// </summary>
	public class ExternalDataWrapper
	{
		private KiiObject mObject;
		private Dictionary<string, object> mValues = new Dictionary<string, object>();

		public ExternalDataWrapper()
		{
		}

		public ExternalDataWrapper(KiiObject obj)
		{
			mObject = obj;
		}

		protected void SetInt(string key, int value)
		{
			Put(key, value);
		}

		public void Set(string key, string value)
		{
			Put(key, value);
		}

		private void Put(string key, object value)
		{
			if (mObject != null)
			{
				mObject[key] = value;
			}
			else
			{
				mValues[key] = value;
			}
		}

		/// <summary>
		/// Null when the key has no value.
		/// </summary>
		public string GetString(string key)
		{
			if (mObject != null)
			{
				return mObject.GetString(key, null);
			}
			object value;
			mValues.TryGetValue(key, out value);
			return value == null ? null : value.ToString();
		}

		public void Save()
		{
			if (mObject == null)
			{
				VLog.error("ExternalDataWrapper - Save - no cloud object");
				return;
			}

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
