// Stand-in for the Kii cloud SDK (the game's server, in-process): the server's state, kept in a file, and the host's hooks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using JsonOrg;
using UnityEngine;

namespace KiiCorp.Cloud.Storage
{
	/// <summary>
	/// The in-process server: buckets of objects (app, user and group scope), users, server code
	/// endpoints and published object bodies. Setting DRANEVIK_CLOUD_UNREACHABLE=1 (read on Reset) or Unreachable makes every
	/// call fail with a NetworkException. Users, buckets, published bodies and the id counter are kept
	/// in KiiServer.json in the data folder: read on Reset, written after each call that went through.
	/// </summary>
	public static class KiiServer
	{
		internal class ObjectRecord
		{
			public string id;
			public Dictionary<string, object> fields = new Dictionary<string, object>();
			public long created;
			public long modified;
			public byte[] body;
		}

		internal class UserRecord
		{
			public string id;
			public string username;
			public string email;
			public string phone;
			public string password;
			public string token;
			public bool pseudo;
			public string phoneCode;
			public Dictionary<string, object> fields = new Dictionary<string, object>();
		}

		// key: scope path ("" for app, "users/<id>/", "groups/<id>/") + bucket name
		internal static Dictionary<string, Dictionary<string, ObjectRecord>> buckets;
		internal static List<UserRecord> users;
		internal static KiiUser current;
		internal static Dictionary<string, Func<JsonObject, JsonObject>> serverCode;
		// Published URL -> the body and when the link expires.
		internal static Dictionary<string, Tuple<byte[], DateTime>> published;
		private static int nextId;

		public static bool Unreachable;

		/// <summary>
		/// The code sent by text message when a user with a phone number registers; VerifyPhone takes it.
		/// </summary>
		public static string LastVerificationCode;

		// What the file keeps.
		private class State
		{
			public Dictionary<string, Dictionary<string, ObjectRecord>> buckets = new Dictionary<string, Dictionary<string, ObjectRecord>>();
			public List<UserRecord> users = new List<UserRecord>();
			public Dictionary<string, Tuple<byte[], DateTime>> published = new Dictionary<string, Tuple<byte[], DateTime>>();
			public int nextId;
		}

		// A field value is written as its kind and its text ("i:5"), so it comes back with its type.
		private class ValueConverter : JsonConverter<object>
		{
			public override object Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options)
			{
				string text = reader.GetString();
				string value = text.Substring(2);
				switch (text[0])
				{
					case 'i': return int.Parse(value, CultureInfo.InvariantCulture);
					case 'l': return long.Parse(value, CultureInfo.InvariantCulture);
					case 'd': return double.Parse(value, CultureInfo.InvariantCulture);
					case 'b': return value == "true";
					case 'j': return Json.Parse(value);
					default: return value;
				}
			}

			public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
			{
				char kind = value is int ? 'i' : value is long ? 'l' : value is double ? 'd' : value is bool ? 'b' : value is JsonObject || value is JsonArray ? 'j' : 's';
				writer.WriteStringValue(kind + ":" + Json.AsString(value));
			}
		}

		private static readonly JsonSerializerOptions FileOptions = new JsonSerializerOptions { IncludeFields = true, Converters = { new ValueConverter() } };

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "KiiServer.json"); }
		}

		static KiiServer()
		{
			Reset();
		}

		/// <summary>
		/// The server as its file in the data folder keeps it, with nobody signed in.
		/// </summary>
		public static void Reset()
		{
			State state = File.Exists(FilePath) ? JsonSerializer.Deserialize<State>(File.ReadAllText(FilePath), FileOptions) : new State();
			buckets = state.buckets;
			users = state.users;
			current = null;
			serverCode = new Dictionary<string, Func<JsonObject, JsonObject>>();
			published = state.published;
			nextId = state.nextId;
			LastVerificationCode = null;
			Unreachable = Environment.GetEnvironmentVariable("DRANEVIK_CLOUD_UNREACHABLE") == "1";
		}

		/// <summary>
		/// The endpoint's body gets the call's arguments and returns the whole response body, whose
		/// "returnedValue" the game reads. An endpoint that is not registered answers with an error.
		/// </summary>
		public static void RegisterServerCode(string endpoint, Func<JsonObject, JsonObject> body)
		{
			serverCode[endpoint] = body;
		}

		/// <summary>
		/// What a URL from PublishBodyExpiresIn serves: the body, or null once the link has expired.
		/// </summary>
		public static byte[] Download(string url)
		{
			Tuple<byte[], DateTime> p;
			return published.TryGetValue(url, out p) && DateTime.UtcNow < p.Item2 ? p.Item1 : null;
		}

		internal static string NewId()
		{
			nextId++;
			return nextId.ToString("x8");
		}

		internal static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		internal static void Connect()
		{
			if (Unreachable)
			{
				throw new NetworkException("Unable to connect to the server");
			}
		}

		/// <summary>
		/// Connects and runs the work; returns the exception it failed with, or null.
		/// </summary>
		internal static Exception Call(Action work)
		{
			try
			{
				Connect();
				work();
				State state = new State { buckets = buckets, users = users, published = published, nextId = nextId };
				File.WriteAllText(FilePath, JsonSerializer.Serialize(state, FileOptions));
				return null;
			}
			catch (Exception e)
			{
				return e;
			}
		}

		internal static Dictionary<string, ObjectRecord> Bucket(string key, bool create)
		{
			Dictionary<string, ObjectRecord> b;
			if (!buckets.TryGetValue(key, out b) && create)
			{
				b = new Dictionary<string, ObjectRecord>();
				buckets[key] = b;
			}
			return b;
		}
	}

	/// <summary>
	/// An error answer from the server, with its HTTP status.
	/// </summary>
	public class CloudException : Exception
	{
		public int Status;

		public CloudException(int status, string message) : base(message)
		{
			Status = status;
		}
	}

	public class NetworkException : Exception
	{
		public NetworkException(string message) : base(message)
		{
		}
	}

	public class IllegalKiiBaseObjectFormatException : Exception
	{
		public IllegalKiiBaseObjectFormatException(string message) : base(message)
		{
		}
	}
}
