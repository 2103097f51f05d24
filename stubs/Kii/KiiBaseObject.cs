// Stand-in for the Kii cloud SDK (the game's server, in-process): the key/value part shared by objects and users.
using System;
using System.Collections.Generic;
using System.Globalization;
using JsonOrg;

namespace KiiCorp.Cloud.Storage
{
	/// <summary>
	/// Values come back boxed as they were stored; a missing key throws
	/// IllegalKiiBaseObjectFormatException. Keys starting with "_" are reserved.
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
				if (value is byte[])
				{
					value = Convert.ToBase64String((byte[])value);
				}
				else if (value is Uri)
				{
					value = value.ToString();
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

		public IEnumerable<string> Keys()
		{
			List<string> keys = new List<string>();
			foreach (string key in mFields.Keys)
			{
				if (!key.StartsWith("_"))
				{
					keys.Add(key);
				}
			}
			return keys;
		}

		public bool Has(string key)
		{
			return key != null && mFields.ContainsKey(key);
		}

		public void Remove(string key)
		{
			if (string.IsNullOrEmpty(key) || key.StartsWith("_"))
			{
				throw new ArgumentException("Invalid key: " + key);
			}
			if (mFields.Remove(key))
			{
				mChanged.Remove(key);
				mRemoved.Add(key);
			}
		}

		public int GetInt(string key)
		{
			object value = Value(key);
			try
			{
				if (value is string)
				{
					return int.Parse((string)value, CultureInfo.InvariantCulture);
				}
				if (value is int || value is long || value is double || value is float)
				{
					return Convert.ToInt32(value);
				}
			}
			catch (Exception)
			{
			}
			throw Wrong(key, "an int");
		}

		public int GetInt(string key, int fallback)
		{
			try
			{
				return GetInt(key);
			}
			catch (IllegalKiiBaseObjectFormatException)
			{
				return fallback;
			}
		}

		public long GetLong(string key)
		{
			object value = Value(key);
			try
			{
				if (value is string)
				{
					return long.Parse((string)value, CultureInfo.InvariantCulture);
				}
				if (value is int || value is long || value is double || value is float)
				{
					return Convert.ToInt64(value);
				}
			}
			catch (Exception)
			{
			}
			throw Wrong(key, "a long");
		}

		public long GetLong(string key, long fallback)
		{
			try
			{
				return GetLong(key);
			}
			catch (IllegalKiiBaseObjectFormatException)
			{
				return fallback;
			}
		}

		public double GetDouble(string key)
		{
			object value = Value(key);
			try
			{
				if (value is string)
				{
					return double.Parse((string)value, CultureInfo.InvariantCulture);
				}
				if (value is int || value is long || value is double || value is float)
				{
					return Convert.ToDouble(value);
				}
			}
			catch (Exception)
			{
			}
			throw Wrong(key, "a double");
		}

		public double GetDouble(string key, double fallback)
		{
			try
			{
				return GetDouble(key);
			}
			catch (IllegalKiiBaseObjectFormatException)
			{
				return fallback;
			}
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
			try
			{
				return GetBoolean(key);
			}
			catch (IllegalKiiBaseObjectFormatException)
			{
				return fallback;
			}
		}

		/// <summary>
		/// Throws only for a missing key; other values are given as text (1 as "1", true as "true").
		/// </summary>
		public string GetString(string key)
		{
			object value = Value(key);
			if (value is string)
			{
				return (string)value;
			}
			if (value is bool)
			{
				return (bool)value ? "true" : "false";
			}
			if (value is IFormattable)
			{
				return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
			}
			return value.ToString();
		}

		public string GetString(string key, string fallback)
		{
			if (!Has(key))
			{
				return fallback;
			}
			return GetString(key);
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
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			return Convert.FromBase64String(text);
		}

		public JsonObject GetJsonObject(string key)
		{
			object value = Value(key);
			JsonObject obj = value as JsonObject;
			if (obj == null && value is string)
			{
				try
				{
					obj = Json.Parse((string)value) as JsonObject;
				}
				catch (JsonException)
				{
				}
			}
			if (obj == null)
			{
				throw Wrong(key, "a JSON object");
			}
			return obj;
		}

		public JsonArray GetJsonArray(string key)
		{
			object value = Value(key);
			JsonArray array = value as JsonArray;
			if (array == null && value is string)
			{
				try
				{
					array = Json.Parse((string)value) as JsonArray;
				}
				catch (JsonException)
				{
				}
			}
			if (array == null)
			{
				throw Wrong(key, "a JSON array");
			}
			return array;
		}

		internal void Load(Dictionary<string, object> fields)
		{
			mFields = new Dictionary<string, object>(fields);
			mChanged.Clear();
			mRemoved.Clear();
		}
	}
}
