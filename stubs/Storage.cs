// Stand-in for UnitySerializer's Storage helper (outside library): objects to text and back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

/// <summary>
/// Writes an object's fields as JSON in which every value carries its type, so ints, longs, bools,
/// strings and doubles (also inside a Dictionary&lt;string, object&gt;) come back as the same types.
/// Values of other types are kept as their text.
/// </summary>
public static class Storage
{
	private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public static string SerializeToString(object obj)
	{
		MemoryStream stream = new MemoryStream();
		using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
		{
			writer.WriteStartObject();
			foreach (FieldInfo field in obj.GetType().GetFields(Fields))
			{
				writer.WritePropertyName(field.Name);
				WriteValue(writer, field.GetValue(obj));
			}
			writer.WriteEndObject();
		}
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	public static T Deserialize<T>(string data) where T : class
	{
		T obj = (T)Activator.CreateInstance(typeof(T), true);
		using (JsonDocument doc = JsonDocument.Parse(data))
		{
			foreach (JsonProperty property in doc.RootElement.EnumerateObject())
			{
				FieldInfo field = typeof(T).GetField(property.Name, Fields);
				if (field != null)
				{
					field.SetValue(obj, ReadValue(property.Value));
				}
			}
		}
		return obj;
	}

	// Each value is written as [type, value].
	private static void WriteValue(Utf8JsonWriter writer, object value)
	{
		writer.WriteStartArray();
		if (value == null)
		{
			writer.WriteStringValue("n");
		}
		else if (value is int)
		{
			writer.WriteStringValue("i");
			writer.WriteNumberValue((int)value);
		}
		else if (value is long)
		{
			writer.WriteStringValue("l");
			writer.WriteNumberValue((long)value);
		}
		else if (value is bool)
		{
			writer.WriteStringValue("b");
			writer.WriteBooleanValue((bool)value);
		}
		else if (value is double)
		{
			writer.WriteStringValue("d");
			writer.WriteNumberValue((double)value);
		}
		else if (value is float)
		{
			writer.WriteStringValue("f");
			writer.WriteNumberValue((float)value);
		}
		else if (value is Dictionary<string, object>)
		{
			writer.WriteStringValue("D");
			writer.WriteStartObject();
			foreach (KeyValuePair<string, object> pair in (Dictionary<string, object>)value)
			{
				writer.WritePropertyName(pair.Key);
				WriteValue(writer, pair.Value);
			}
			writer.WriteEndObject();
		}
		else
		{
			writer.WriteStringValue("s");
			writer.WriteStringValue(value.ToString());
		}
		writer.WriteEndArray();
	}

	private static object ReadValue(JsonElement element)
	{
		JsonElement value = element.GetArrayLength() > 1 ? element[1] : default(JsonElement);
		switch (element[0].GetString())
		{
			case "i":
				return value.GetInt32();
			case "l":
				return value.GetInt64();
			case "b":
				return value.GetBoolean();
			case "d":
				return value.GetDouble();
			case "f":
				return value.GetSingle();
			case "s":
				return value.GetString();
			case "D":
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty property in value.EnumerateObject())
				{
					dict[property.Name] = ReadValue(property.Value);
				}
				return dict;
			default:
				return null;
		}
	}
}
