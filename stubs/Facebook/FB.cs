// Stand-in for the Facebook Unity SDK 6.x (sign-in/social service, not rebuilt): FB's static calls answered from an in-process friend list that a caller sets.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Facebook;
using UnityEngine;

public static class FB
{
	// The friends of the user who logs in: id -> first name.
	public static readonly Dictionary<string, string> Friends = new Dictionary<string, string>();

	// The links of the feed posts made, one per call.
	public static readonly List<string> Posts = new List<string>();

	// When set, the graph API answers every query with this error, as when the service is down.
	public static string ApiError;

	private static bool mLoggedIn = false;

	public static bool IsLoggedIn
	{
		get { return mLoggedIn; }
	}

	public static void Reset()
	{
		Friends.Clear();
		Posts.Clear();
		ApiError = null;
		mLoggedIn = false;
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
	{
		onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		mLoggedIn = true;
		callback(Ok(new Dictionary<string, string> { { "access_token", "token" } }));
	}

	public static void Logout()
	{
		mLoggedIn = false;
	}

	// Answers the two queries the game makes: a picture ("/{id}/picture?...") and my friends ("/me?fields=...").
	public static void API(string query, HttpMethod method, FacebookDelegate callback)
	{
		if (ApiError != null)
		{
			callback(new FBResult(string.Empty, null, ApiError));
		}
		else if (query.Contains("/picture"))
		{
			callback(new FBResult(string.Empty, new Texture2D(128, 128)));
		}
		else
		{
			var data = Friends.Select(f => new Dictionary<string, string> { { "first_name", f.Value }, { "id", f.Key } });
			callback(Ok(new Dictionary<string, object> { { "friends", new Dictionary<string, object> { { "data", data } } } }));
		}
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
	{
		Posts.Add(link);
		callback(Ok(new Dictionary<string, string> { { "id", "me_" + Posts.Count } }));
	}

	private static FBResult Ok(object body)
	{
		return new FBResult(JsonSerializer.Serialize(body));
	}
}
