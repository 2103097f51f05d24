// Stand-in for JsonOrg (the JSON library shipped with the Kii cloud SDK): reading and writing JSON text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace JsonOrg
{
	/// <summary>
	/// Converts between JSON text and JsonObject, JsonArray and boxed values: Parse builds that
	/// tree through System.Text.Json and rethrows any failure as JsonException, Write turns the
	/// tree back into text, and AsString renders scalars with invariant culture and lower-case
	/// booleans.
	/// </summary>
	internal static class Json
	{
		public static string AsString(object value)
		{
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

		public static object Parse(string text)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(text))
				{
					return Convert(doc.RootElement);
				}
			}
			catch (Exception e)
			{
				throw new JsonException(e.Message);
			}
		}

		// Numbers come back as int when they fit, else long, else double.
		private static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject obj = new JsonObject();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						obj.Values[p.Name] = Convert(p.Value);
					}
					return obj;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
					{
						list.Add(Convert(item));
					}
					return new JsonArray(list);
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					int i;
					long l;
					if (e.TryGetInt32(out i))
					{
						return i;
					}
					if (e.TryGetInt64(out l))
					{
						return l;
					}
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static void Write(StringBuilder sb, object value)
		{
			if (value == null)
			{
				sb.Append("null");
			}
			else if (value is JsonObject)
			{
				sb.Append('{');
				bool first = true;
				foreach (KeyValuePair<string, object> pair in ((JsonObject)value).Values)
				{
					if (!first)
					{
						sb.Append(',');
					}
					first = false;
					sb.Append(JsonSerializer.Serialize(pair.Key)).Append(':');
					Write(sb, pair.Value);
				}
				sb.Append('}');
			}
			else if (value is JsonArray)
			{
				sb.Append('[');
				List<object> values = ((JsonArray)value).Values;
				for (int i = 0; i < values.Count; i++)
				{
					if (i > 0)
					{
						sb.Append(',');
					}
					Write(sb, values[i]);
				}
				sb.Append(']');
			}
			else if (value is bool || value is int || value is long || value is double || value is float)
			{
				sb.Append(AsString(value));
			}
			else
			{
				sb.Append(JsonSerializer.Serialize(value.ToString()));
			}
		}
	}
}
