// Stand-in for JsonOrg (the JSON library shipped with the Kii cloud SDK): a JSON object of name/value pairs.
using System;
using System.Collections.Generic;
using System.Text;

namespace JsonOrg
{
	public class JsonObject
	{
		private Dictionary<string, object> mValues = new Dictionary<string, object>();

		public JsonObject Put(string name, object value)
		{
			mValues[name] = value;
			return this;
		}

		/// <summary>
		/// Throws JsonException for a missing name; other values are turned into text (bools lower-case).
		/// </summary>
		public string GetString(string name)
		{
			object value;
			if (!mValues.TryGetValue(name, out value))
			{
				throw new JsonException("JSONObject[" + name + "] not found.");
			}
			return Json.AsString(value);
		}

		internal Dictionary<string, object> Values
		{
			get { return mValues; }
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Json.Write(sb, this);
			return sb.ToString();
		}
	}

	public class JsonException : Exception
	{
		public JsonException(string message) : base(message)
		{
		}
	}
}
