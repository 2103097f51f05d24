// Stand-in for the Facebook Unity SDK 6.x (sign-in/social service, not rebuilt): FB's static calls answered from an in-process graph of users and friends that a caller sets.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Facebook;
using UnityEngine;

public static class FB
{
	/// <summary>
	/// The graph: user id -> first name, and user id -> friend ids.
	/// </summary>
	public static readonly Dictionary<string, string> Users = new Dictionary<string, string>();
	public static readonly Dictionary<string, List<string>> Friends = new Dictionary<string, List<string>>();

	/// <summary>
	/// Other graph nodes by id (e.g. a photo with its "source"), answered by "/{id}".
	/// </summary>
	public static readonly Dictionary<string, Dictionary<string, object>> Nodes = new Dictionary<string, Dictionary<string, object>>();

	/// <summary>
	/// The user who logs in ("me"), and whether the log-in is refused.
	/// </summary>
	public static string Me = "1";
	public static bool LoginRefused = false;

	/// <summary>
	/// When set, every API call answers with this error, as the service does when it cannot be reached.
	/// </summary>
	public static string ApiError = null;

	/// <summary>
	/// Feed posts made, one per call, as the post id -> link.
	/// </summary>
	public static readonly Dictionary<string, string> Posts = new Dictionary<string, string>();

	private static bool mLoggedIn = false;

	public static bool IsLoggedIn
	{
		get { return mLoggedIn; }
	}

	public static void Reset()
	{
		Users.Clear();
		Friends.Clear();
		Nodes.Clear();
		Posts.Clear();
		Me = "1";
		LoginRefused = false;
		ApiError = null;
		mLoggedIn = false;
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		if (onInitComplete != null)
		{
			onInitComplete();
		}
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		mLoggedIn = !LoginRefused;
		if (callback != null)
		{
			callback(mLoggedIn ? new FBResult("{\"access_token\":\"token\"}") : Failed("User cancelled login"));
		}
	}

	public static void Logout()
	{
		mLoggedIn = false;
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		FBResult result = Answer(query);
		if (callback != null)
		{
			callback(result);
		}
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		FBResult result;
		if (!mLoggedIn)
		{
			result = Failed("Not logged in");
		}
		else if (ApiError != null)
		{
			result = Failed(ApiError);
		}
		else
		{
			string postId = Me + "_" + (Posts.Count + 1);
			Posts[postId] = link;
			result = new FBResult(JsonSerializer.Serialize(new Dictionary<string, object> { { "id", postId } }));
		}
		if (callback != null)
		{
			callback(result);
		}
	}

	private static FBResult Answer(string query)
	{
		if (!mLoggedIn)
		{
			return Failed("Not logged in");
		}
		if (ApiError != null)
		{
			return Failed(ApiError);
		}

		string path = query.Split('?')[0].Trim('/');
		string[] parts = path.Split('/');
		string id = parts[0] == "me" ? Me : parts[0];

		if (parts.Length > 1 && parts[1] == "picture")
		{
			if (!Users.ContainsKey(id))
			{
				return NoNode(id);
			}
			return new FBResult(string.Empty, null, new Texture2D(128, 128));
		}

		Dictionary<string, object> node;
		if (Users.ContainsKey(id))
		{
			node = new Dictionary<string, object> { { "id", id }, { "first_name", Users[id] } };
			if (query.Contains("friends"))
			{
				List<string> friendIds;
				Friends.TryGetValue(id, out friendIds);
				var data = (friendIds ?? new List<string>()).Where(Users.ContainsKey).Take(100)
					.Select(f => new Dictionary<string, object> { { "first_name", Users[f] }, { "id", f } }).ToList();
				node["friends"] = new Dictionary<string, object> { { "data", data } };
			}
		}
		else if (!Nodes.TryGetValue(id, out node))
		{
			return NoNode(id);
		}
		return new FBResult(JsonSerializer.Serialize(node));
	}

	private static FBResult NoNode(string id)
	{
		return Failed("(#803) Some of the aliases you requested do not exist: " + id);
	}

	/// <summary>
	/// A failed call: the error text, and the service's JSON error body as the text.
	/// </summary>
	private static FBResult Failed(string error)
	{
		var body = new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", error } } } };
		return new FBResult(JsonSerializer.Serialize(body), error);
	}
}
