using UnityEngine;
using System.Collections.Generic;

namespace DRANEVIK
{
	/// <summary>
	/// On/off flags of the device (which help topics have been shown). Set keeps a flag in memory;
	/// Save writes all flags to PlayerPrefs.
	/// </summary>
	public class DranevikSettings
	{
		public static bool WarnDownloadDefault = true;

		private static string PREFS_KEY = "DranevikSettings";

		private Dictionary<string, bool> mFlags = new Dictionary<string, bool>();

		public DranevikSettings()
		{
			foreach (string key in PlayerPrefs.GetString(PREFS_KEY, string.Empty).Split('/'))
			{
				if (key != string.Empty)
				{
					mFlags[key] = true;
				}
			}
		}

		public bool Has(string key)
		{
			bool value;
			return mFlags.TryGetValue(key, out value) && value;
		}

		public void Set(string key, bool value)
		{
			mFlags[key] = value;
		}

		public void Save()
		{
			List<string> keys = new List<string>();
			foreach (var item in mFlags)
			{
				if (item.Value)
				{
					keys.Add(item.Key);
				}
			}
			PlayerPrefs.SetString(PREFS_KEY, string.Join("/", keys));
			PlayerPrefs.Save();
		}
	}
}
