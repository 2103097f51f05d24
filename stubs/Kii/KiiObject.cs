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
			if (objects < 0 || buckets < 0)
			{
				throw new ArgumentException("Not an object URI: " + uri);
			}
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
			try
			{
				KiiServer.Connect();
				KiiServer.ObjectRecord record;
				if (mId == null)
				{
					record = new KiiServer.ObjectRecord();
					record.id = KiiServer.NewId();
					record.created = KiiServer.Now();
					KiiServer.Bucket(mBucket.Key, true)[record.id] = record;
					mId = record.id;
				}
				else
				{
					Dictionary<string, KiiServer.ObjectRecord> bucket = KiiServer.Bucket(mBucket.Key, true);
					if (!bucket.TryGetValue(mId, out record))
					{
						// saving to a URI that does not exist yet creates it there
						record = new KiiServer.ObjectRecord();
						record.id = mId;
						record.created = KiiServer.Now();
						bucket[mId] = record;
					}
				}
				foreach (string key in mChanged)
				{
					record.fields[key] = mFields[key];
				}
				foreach (string key in mRemoved)
				{
					record.fields.Remove(key);
				}
				record.modified = KiiServer.Now();
				Fill(record);
			}
			catch (Exception e)
			{
				callback(this, e);
				return;
			}
			callback(this, null);
		}

		public void Refresh(KiiObjectCallback callback)
		{
			try
			{
				KiiServer.Connect();
				Fill(Record());
			}
			catch (Exception e)
			{
				callback(this, e);
				return;
			}
			callback(this, null);
		}

		public void Delete(KiiObjectCallback callback)
		{
			try
			{
				KiiServer.Connect();
				Record();
				KiiServer.Bucket(mBucket.Key, false).Remove(mId);
				mId = null;
			}
			catch (Exception e)
			{
				callback(this, e);
				return;
			}
			callback(this, null);
		}

		public void UploadBody(string contentType, Stream stream, KiiObjectCallback callback, KiiObjectBodyProgressPercentageCallback progress)
		{
			try
			{
				KiiServer.Connect();
				KiiServer.ObjectRecord record = Record();
				MemoryStream copy = new MemoryStream();
				stream.CopyTo(copy);
				record.body = copy.ToArray();
				record.contentType = contentType;
			}
			catch (Exception e)
			{
				callback(this, e);
				return;
			}
			if (progress != null)
			{
				progress(this, 100f);
			}
			callback(this, null);
		}

		/// <summary>
		/// The URL serves the body (KiiServer.Download) until the given number of seconds has passed.
		/// </summary>
		public void PublishBodyExpiresIn(long expiresInSeconds, KiiObjectPublishCallback callback)
		{
			string url;
			try
			{
				KiiServer.Connect();
				KiiServer.ObjectRecord record = Record();
				if (record.body == null)
				{
					throw new CloudException(404, "OBJECT_BODY_NOT_FOUND");
				}
				KiiServer.Published p = new KiiServer.Published();
				p.body = record.body;
				p.expires = DateTime.UtcNow.AddSeconds(expiresInSeconds);
				url = "kiicloud-public://bodies/" + Guid.NewGuid().ToString("N");
				KiiServer.published[url] = p;
			}
			catch (Exception e)
			{
				callback(this, null, e);
				return;
			}
			callback(this, url, null);
		}
	}
}
