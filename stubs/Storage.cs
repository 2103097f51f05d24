// Stand-in for UnitySerializer's Storage helper (outside library): objects to text and back.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

/// <summary>
/// Writes an object's fields as JSON in which every value is [type name, value], so ints, longs,
/// bools, doubles and strings (also inside a Dictionary&lt;string, object&gt;) come back as the
/// same types. Values of other types are kept as their text.
/// </summary>
public static class Storage
{
	private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	private const string DictionaryType = "Dictionary";

	public static string SerializeToString(object obj)
	{
		Dictionary<string, object> fields = new Dictionary<string, object>();
		foreach (FieldInfo field in obj.GetType().GetFields(Fields))
		{
			fields[field.Name] = field.GetValue(obj);
		}
		return JsonSerializer.Serialize(Typed(fields));
	}

	public static T Deserialize<T>(string data) where T : class
	{
		T obj = (T)Activator.CreateInstance(typeof(T), true);
		Dictionary<string, object> fields = (Dictionary<string, object>)Untyped(JsonSerializer.Deserialize<JsonElement>(data));
		foreach (KeyValuePair<string, object> pair in fields)
		{
			typeof(T).GetField(pair.Key, Fields).SetValue(obj, pair.Value);
		}
		return obj;
	}

	private static object[] Typed(object value)
	{
		Dictionary<string, object> dict = value as Dictionary<string, object>;
		if (dict != null)
		{
			Dictionary<string, object[]> typed = new Dictionary<string, object[]>();
			foreach (KeyValuePair<string, object> pair in dict)
			{
				typed[pair.Key] = Typed(pair.Value);
			}
			return new object[] { DictionaryType, typed };
		}
		if (value != null && !value.GetType().IsPrimitive)
		{
			value = value.ToString();
		}
		return new object[] { value == null ? null : value.GetType().FullName, value };
	}

	private static object Untyped(JsonElement element)
	{
		string type = element[0].GetString();
		if (type == DictionaryType)
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach (JsonProperty property in element[1].EnumerateObject())
			{
				dict[property.Name] = Untyped(property.Value);
			}
			return dict;
		}
		return type == null ? null : element[1].Deserialize(Type.GetType(type));
	}
}
