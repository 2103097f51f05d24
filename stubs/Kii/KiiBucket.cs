// Stand-in for the Kii cloud SDK (the game's server, in-process): buckets and queries.
using System;
using System.Collections.Generic;

namespace KiiCorp.Cloud.Storage
{
	public class KiiBucket
	{
		private string mScope;
		private string mName;

		internal KiiBucket(string scope, string name)
		{
			mScope = scope;
			mName = name;
		}

		internal string Key
		{
			get { return mScope + mName; }
		}

		public Uri Uri
		{
			get { return new Uri("kiicloud://" + mScope + "buckets/" + mName); }
		}

		/// <summary>
		/// A new, unsaved object of this bucket.
		/// </summary>
		public KiiObject NewKiiObject()
		{
			return new KiiObject(this, null);
		}

		/// <summary>
		/// Blocking; a null query gives every object. Objects come oldest first.
		/// </summary>
		public KiiQueryResult<KiiObject> Query(KiiQuery query)
		{
			KiiServer.Connect();
			KiiQueryResult<KiiObject> result = new KiiQueryResult<KiiObject>();
			Dictionary<string, KiiServer.ObjectRecord> records = KiiServer.Bucket(Key, false);
			if (records == null)
			{
				return result;
			}
			List<KiiServer.ObjectRecord> list = new List<KiiServer.ObjectRecord>(records.Values);
			list.Sort((a, b) => string.CompareOrdinal(a.id, b.id));
			foreach (KiiServer.ObjectRecord record in list)
			{
				if (query != null && query.Limit > 0 && result.Count >= query.Limit)
				{
					break;
				}
				if (query == null || query.Matches(record.fields))
				{
					KiiObject obj = new KiiObject(this, record.id);
					obj.Fill(record);
					result.Add(obj);
				}
			}
			return result;
		}

		/// <summary>
		/// On error the callback gets (null, e).
		/// </summary>
		public void Query(KiiQuery query, KiiQueryCallback<KiiObject> callback)
		{
			KiiQueryResult<KiiObject> result = null;
			// The callback runs at once, on the caller's thread and before this method returns,
			// unlike the Kii SDK, whose non-blocking calls answer later.
			Exception e = KiiServer.Call(delegate
			{
				result = Query(query);
			});
			callback(result, e);
		}

		public void Count(CountCallback callback)
		{
			int count = 0;
			// As with the non-blocking Query, the callback gets its answer before Count returns.
			// The count also takes in objects that a caller has made but never saved.
			Exception e = KiiServer.Call(delegate
			{
				count = Query(null).Count;
			});
			callback(this, null, count, e);
		}
	}

	public class KiiQuery
	{
		private KiiClause mClause;

		/// <summary>
		/// Matches every object.
		/// </summary>
		public KiiQuery()
		{
		}

		public KiiQuery(KiiClause clause)
		{
			mClause = clause;
		}

		/// <summary>
		/// Caps the number of results; 0 means no cap.
		/// </summary>
		public int Limit { get; set; }

		internal bool Matches(Dictionary<string, object> fields)
		{
			return mClause == null || mClause.Matches(fields);
		}
	}

	public class KiiClause
	{
		private Func<Dictionary<string, object>, bool> mTest;

		private KiiClause(Func<Dictionary<string, object>, bool> test)
		{
			mTest = test;
		}

		internal bool Matches(Dictionary<string, object> fields)
		{
			return mTest(fields);
		}

		public static KiiClause Equals(string key, object value)
		{
			return new KiiClause(fields =>
			{
				object stored;
				return fields.TryGetValue(key, out stored) && object.Equals(stored, value);
			});
		}

		public static KiiClause StartsWith(string key, string prefix)
		{
			return new KiiClause(fields =>
			{
				object stored;
				return fields.TryGetValue(key, out stored) && stored is string && ((string)stored).StartsWith(prefix, StringComparison.Ordinal);
			});
		}

		public static KiiClause Or(params KiiClause[] clauses)
		{
			return new KiiClause(fields =>
			{
				foreach (KiiClause clause in clauses)
				{
					if (clause.Matches(fields))
					{
						return true;
					}
				}
				return false;
			});
		}
	}

	/// <summary>
	/// One page of results.
	/// </summary>
	public class KiiQueryResult<T> : List<T>
	{
	}
}
