// Stand-in for the Kii cloud SDK (the game's server, in-process): the app's entry points.
using System;

namespace KiiCorp.Cloud.Storage
{
	public static class Kii
	{
		public enum Site
		{
			US,
			JP,
			CN,
		}

		public static string AppId { get; private set; }
		public static string AppKey { get; private set; }

		public static void Initialize(string appId, string appKey, Site site)
		{
			AppId = appId;
			AppKey = appKey;
		}

		/// <summary>
		/// An app-scope bucket; never null.
		/// </summary>
		public static KiiBucket Bucket(string bucketName)
		{
			return new KiiBucket("", bucketName);
		}

		public static KiiGroup Group(string groupName)
		{
			return new KiiGroup(groupName);
		}

		public static KiiServerCodeEntry ServerCodeEntry(string entryName)
		{
			return new KiiServerCodeEntry(entryName);
		}
	}

	/// <summary>
	/// A group of users with buckets of its own; its handle is named by the group name.
	/// </summary>
	public class KiiGroup
	{
		private string mName;

		internal KiiGroup(string name)
		{
			mName = name;
		}

		public Uri Uri
		{
			get { return new Uri("kiicloud://groups/" + Uri.EscapeDataString(mName)); }
		}

		public KiiBucket Bucket(string bucketName)
		{
			return new KiiBucket("groups/" + Uri.EscapeDataString(mName) + "/", bucketName);
		}
	}
}
