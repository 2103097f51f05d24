// Stand-in for the Facebook Unity SDK 6.x (sign-in/social service, not rebuilt): MiniJSON's Deserialize, over System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		// Objects come back as Dictionary<string, object>, arrays as List<object>; the stand-in's answers hold
		// no other values than strings.
		public static object Deserialize(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return Convert(doc.RootElement);
			}
		}

		private static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						dict[p.Name] = Convert(p.Value);
					}
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
					{
						list.Add(Convert(item));
					}
					return list;
				default:
					return e.GetString();
			}
		}
	}
}
