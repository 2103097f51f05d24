// Stand-in for the Kii cloud SDK (the game's server, in-process): an object in a bucket.
using System;
using System.Collections.Generic;
using System.IO;

namespace KiiCorp.Cloud.Storage
{
	/// <summary>
	/// Uri is kiicloud://[users|groups/&lt;id&gt;/]buckets/&lt;bucket&gt;/objects/&lt;id&gt;, null before the first
	/// save. Save creates the object or sends only the changed fields. Every callback gets this instance.
	/// </summary>
	public class KiiObject : KiiBaseObject
	{
		private KiiBucket mBucket;
		private string mId;
		private long mCreated;
		private long mModified;

		internal KiiObject(KiiBucket bucket, string id)
		{
			mBucket = bucket;
			mId = id;
		}

		/// <summary>
		/// A handle only; no network call.
		/// </summary>
		public static KiiObject CreateByUri(Uri uri)
		{
			string path = uri.ToString().Substring("kiicloud://".Length);
			int objects = path.LastIndexOf("/objects/");
			int buckets = path.LastIndexOf("buckets/", objects);
			KiiBucket bucket = new KiiBucket(path.Substring(0, buckets), path.Substring(buckets + "buckets/".Length, objects - buckets - "buckets/".Length));
			return new KiiObject(bucket, path.Substring(objects + "/objects/".Length));
		}

		public Uri Uri
		{
			get
			{
				if (mId == null)
				{
					return null;
				}
				return new Uri(mBucket.Uri + "/objects/" + mId);
			}
		}

		public long CreatedTime
		{
			get { return mCreated; }
		}

		public long ModifedTime
		{
			get { return mModified; }
		}

		internal void Fill(KiiServer.ObjectRecord record)
		{
			Load(record.fields);
			mCreated = record.created;
			mModified = record.modified;
		}

		private KiiServer.ObjectRecord Record()
		{
			Dictionary<string, KiiServer.ObjectRecord> bucket = KiiServer.Bucket(mBucket.Key, false);
			KiiServer.ObjectRecord record;
			if (mId == null || bucket == null || !bucket.TryGetValue(mId, out record))
			{
				throw new CloudException(404, "OBJECT_NOT_FOUND");
			}
			return record;
		}

		public void Save(KiiObjectCallback callback)
		{
			callback(this, KiiServer.Call(delegate
			{
				Dictionary<string, KiiServer.ObjectRecord> bucket = KiiServer.Bucket(mBucket.Key, true);
				mId = mId ?? KiiServer.NewId();
				KiiServer.ObjectRecord record;
				if (!bucket.TryGetValue(mId, out record))
				{
					record = new KiiServer.ObjectRecord();
					record.id = mId;
					record.created = KiiServer.Now();
					bucket[mId] = record;
				}
				WriteChanges(record.fields);
				record.modified = KiiServer.Now();
				Fill(record);
			}));
		}

		public void Refresh(KiiObjectCallback callback)
		{
			callback(this, KiiServer.Call(delegate
			{
				Fill(Record());
			}));
		}

		public void Delete(KiiObjectCallback callback)
		{
			callback(this, KiiServer.Call(delegate
			{
				Record();
				KiiServer.Bucket(mBucket.Key, false).Remove(mId);
				mId = null;
			}));
		}

		/// <summary>
		/// This stub doesn't store contentType and never calls progress, unlike the Kii SDK, which
		/// reports upload progress through that callback.
		/// </summary>
		public void UploadBody(string contentType, Stream stream, KiiObjectCallback callback, KiiObjectBodyProgressPercentageCallback progress)
		{
			callback(this, KiiServer.Call(delegate
			{
				MemoryStream copy = new MemoryStream();
				stream.CopyTo(copy);
				Record().body = copy.ToArray();
			}));
		}

		/// <summary>
		/// The URL serves the body (KiiServer.Download) until the given number of seconds has passed.
		/// </summary>
		public void PublishBodyExpiresIn(long expiresInSeconds, KiiObjectPublishCallback callback)
		{
			string url = null;
			Exception e = KiiServer.Call(delegate
			{
				byte[] body = Record().body;
				if (body == null)
				{
					throw new CloudException(404, "OBJECT_BODY_NOT_FOUND");
				}
				// The URL has its own kiicloud-public scheme, not the web address the Kii SDK
				// gives for a published body.
				url = "kiicloud-public://bodies/" + Guid.NewGuid().ToString("N");
				KiiServer.published[url] = Tuple.Create(body, DateTime.UtcNow.AddSeconds(expiresInSeconds));
			});
			callback(this, url, e);
		}
	}
}
