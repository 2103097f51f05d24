// Stand-in for the Kii cloud SDK (the game's server, in-process): the key/value part shared by objects and users.
using System;
using System.Collections.Generic;
using System.Globalization;
using JsonOrg;

namespace KiiCorp.Cloud.Storage
{
	/// <summary>
	/// Values come back boxed as they were stored; a missing key throws
	/// IllegalKiiBaseObjectFormatException.
	/// </summary>
	public abstract class KiiBaseObject
	{
		internal Dictionary<string, object> mFields = new Dictionary<string, object>();
		internal HashSet<string> mChanged = new HashSet<string>();
		internal HashSet<string> mRemoved = new HashSet<string>();

		public object this[string key]
		{
			get
			{
				return Value(key);
			}
			set
			{
				if (value == null)
				{
					Remove(key);
					return;
				}
				mFields[key] = value;
				mChanged.Add(key);
				mRemoved.Remove(key);
			}
		}

		private object Value(string key)
		{
			object value;
			if (key == null || !mFields.TryGetValue(key, out value))
			{
				throw new IllegalKiiBaseObjectFormatException("The key " + key + " does not exist");
			}
			return value;
		}

		private static IllegalKiiBaseObjectFormatException Wrong(string key, string type)
		{
			return new IllegalKiiBaseObjectFormatException("The value of " + key + " is not " + type);
		}

		// The fallback when the key is missing or its value does not convert.
		private static T Or<T>(Func<T> get, T fallback)
		{
			try
			{
				return get();
			}
			catch (IllegalKiiBaseObjectFormatException)
			{
				return fallback;
			}
		}

		// A number, or a string holding one; anything else throws.
		private T Number<T>(string key, Func<object, T> convert)
		{
			object value = Value(key);
			try
			{
				if (value is string || value is int || value is long || value is double || value is float)
				{
					return convert(value);
				}
			}
			catch (Exception)
			{
			}
			throw Wrong(key, "a " + typeof(T).Name);
		}

		public IEnumerable<string> Keys()
		{
			return new List<string>(mFields.Keys);
		}

		public bool Has(string key)
		{
			return key != null && mFields.ContainsKey(key);
		}

		public void Remove(string key)
		{
			if (mFields.Remove(key))
			{
				mChanged.Remove(key);
				mRemoved.Add(key);
			}
		}

		public int GetInt(string key)
		{
			return Number(key, v => Convert.ToInt32(v, CultureInfo.InvariantCulture));
		}

		public int GetInt(string key, int fallback)
		{
			return Or(() => GetInt(key), fallback);
		}

		public long GetLong(string key)
		{
			return Number(key, v => Convert.ToInt64(v, CultureInfo.InvariantCulture));
		}

		public long GetLong(string key, long fallback)
		{
			return Or(() => GetLong(key), fallback);
		}

		public double GetDouble(string key)
		{
			return Number(key, v => Convert.ToDouble(v, CultureInfo.InvariantCulture));
		}

		public double GetDouble(string key, double fallback)
		{
			return Or(() => GetDouble(key), fallback);
		}

		/// <summary>
		/// Accepts a bool or the text "true"/"false".
		/// </summary>
		public bool GetBoolean(string key)
		{
			object value = Value(key);
			if (value is bool)
			{
				return (bool)value;
			}
			if ("true".Equals(value))
			{
				return true;
			}
			if ("false".Equals(value))
			{
				return false;
			}
			throw Wrong(key, "a boolean");
		}

		public bool GetBoolean(string key, bool fallback)
		{
			return Or(() => GetBoolean(key), fallback);
		}

		/// <summary>
		/// Throws only for a missing key; other values are given as text (1 as "1", true as "true").
		/// </summary>
		public string GetString(string key)
		{
			return Json.AsString(Value(key));
		}

		public string GetString(string key, string fallback)
		{
			return Or(() => GetString(key), fallback);
		}

		public Uri GetUri(string key)
		{
			return new Uri(GetString(key));
		}

		/// <summary>
		/// Decodes the base64 text stored for the key; null when it is missing or empty.
		/// </summary>
		public byte[] GetByteArray(string key)
		{
			string text = GetString(key, null);
			return string.IsNullOrEmpty(text) ? null : Convert.FromBase64String(text);
		}

		public JsonObject GetJsonObject(string key)
		{
			return Get<JsonObject>(key, "a JSON object");
		}

		public JsonArray GetJsonArray(string key)
		{
			return Get<JsonArray>(key, "a JSON array");
		}

		private T Get<T>(string key, string type) where T : class
		{
			T value = Value(key) as T;
			if (value == null)
			{
				throw Wrong(key, type);
			}
			return value;
		}

		internal void Load(Dictionary<string, object> fields)
		{
			mFields = new Dictionary<string, object>(fields);
			mChanged.Clear();
			mRemoved.Clear();
		}

		// Sends this side's changes since the last load into the server's copy of the fields.
		internal void WriteChanges(Dictionary<string, object> fields)
		{
			foreach (string key in mChanged)
			{
				fields[key] = mFields[key];
			}
			foreach (string key in mRemoved)
			{
				fields.Remove(key);
			}
		}
	}
}
