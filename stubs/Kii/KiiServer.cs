// Stand-in for the Kii cloud SDK (the game's server, in-process): the server's state and the host's hooks.
using System;
using System.Collections.Generic;
using JsonOrg;

namespace KiiCorp.Cloud.Storage
{
	/// <summary>
	/// The in-process server: buckets of objects (app, user and group scope), users, server code
	/// endpoints and published bodies. Setting DRANEVIK_CLOUD_UNREACHABLE=1 (read on Reset) or
	/// Unreachable makes every call fail with a NetworkException.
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
			public string contentType;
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
			public bool phoneVerified;
			public string phoneCode;
			public Dictionary<string, object> fields = new Dictionary<string, object>();
		}

		internal class Published
		{
			public byte[] body;
			public DateTime expires;
		}

		// key: scope path ("" for app, "users/<id>/", "groups/<id>/") + bucket name
		internal static Dictionary<string, Dictionary<string, ObjectRecord>> buckets;
		internal static List<UserRecord> users;
		internal static KiiUser current;
		internal static Dictionary<string, Func<JsonObject, JsonObject>> serverCode;
		internal static Dictionary<string, Published> published;
		private static int nextId;

		public static bool Unreachable;

		/// <summary>
		/// The code sent by text message when a user with a phone number registers; VerifyPhone takes it.
		/// </summary>
		public static string LastVerificationCode;

		static KiiServer()
		{
			Reset();
		}

		public static void Reset()
		{
			buckets = new Dictionary<string, Dictionary<string, ObjectRecord>>();
			users = new List<UserRecord>();
			current = null;
			serverCode = new Dictionary<string, Func<JsonObject, JsonObject>>();
			published = new Dictionary<string, Published>();
			nextId = 0;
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
		/// What a public URL from PublishBodyExpiresIn serves: the body, or null once it has expired.
		/// </summary>
		public static byte[] Download(string url)
		{
			Published p;
			if (url == null || !published.TryGetValue(url, out p) || DateTime.UtcNow > p.expires)
			{
				return null;
			}
			return p.body;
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

		/// <summary>
		/// Throws a NetworkException while the server is unreachable.
		/// </summary>
		internal static void Connect()
		{
			if (Unreachable)
			{
				throw new NetworkException("Unable to connect to the server");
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

		internal static UserRecord FindUser(Predicate<UserRecord> match)
		{
			return users.Find(match);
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
