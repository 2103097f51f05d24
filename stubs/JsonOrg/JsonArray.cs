// Stand-in for JsonOrg (the JSON library shipped with the Kii cloud SDK): a JSON array.
using System.Collections.Generic;
using System.Text;

namespace JsonOrg
{
	public class JsonArray
	{
		private List<object> mValues;

		/// <summary>
		/// Parses JSON array text; throws JsonException on bad input.
		/// </summary>
		public JsonArray(string json)
		{
			JsonArray parsed = Json.Parse(json) as JsonArray;
			if (parsed == null)
			{
				throw new JsonException("A JSONArray text must start with '['");
			}
			mValues = parsed.mValues;
		}

		internal JsonArray(List<object> values)
		{
			mValues = values;
		}

		internal List<object> Values
		{
			get { return mValues; }
		}

		public int Length()
		{
			return mValues.Count;
		}

		public string GetString(int index)
		{
			return Json.AsString(mValues[index]);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Json.Write(sb, this);
			return sb.ToString();
		}
	}
}
