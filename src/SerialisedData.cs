/*
 * Stores keyed profile data either as a cloud object from the Kii SDK or as an encrypted local
 * file, behind one abstract SerialisedData interface. KiiSerialisedData reads from its KiiObject
 * and mirrors every write and removal into an OfflineSerialisedData, so one Save updates both the
 * cloud object and the local file. OfflineSerialisedData keeps values in dictionaries, writes them
 * under a per-user, per-bucket path with SaveOffline, and can later push them to the cloud with
 * vSaveOnline. The base class runs a small save state machine shared by both: SaveOnline starts a
 * save only from Idle, and SaveCallback or OnlineSaveError move it to Finished or Error.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using KiiCorp.Cloud.Storage;
using JsonOrg;

public class KiiSerialisedData : SerialisedData
{
	KiiObject mData;
	OfflineSerialisedData offlineData;
	
	/// <summary>
	/// Copies every key of the cloud object into a fresh offline mirror; a null or empty data name
	/// becomes "__bucket", the same file name GetFilename uses for an empty name.
	/// </summary>
	public KiiSerialisedData(KiiObject _obj, string username, string bucketName, string dataName)
	{
		mData = _obj;
		
		if(dataName == "__bucket")
		{
			Debug.LogError("Should not have this name");
		}
		
		if(dataName == null || dataName == string.Empty)
		{
			dataName = "__bucket";
		}
		
		offlineData = new OfflineSerialisedData(username, bucketName, dataName);
		
		foreach(string key in mData.Keys())
		{
			offlineData[key] = mData[key];
		}
	}
	
	/// <summary>
	/// Builds a wrapper with no offline mirror, so GetName returns a placeholder, Save and
	/// SaveOffline log errors and OfflineData returns null.
	/// </summary>
	public KiiSerialisedData(KiiObject _obj)
	{
		mData = _obj;
		offlineData = null;
	}

	public override string GetName()
	{
		if(offlineData == null)
		{
			return "Woops";
		}
		return offlineData.GetName();
	}
	
	public override KiiObject getKiiObject()
	{
		return mData;
	}
	
	public override long GetCreatedTime()
	{
		return mData.CreatedTime;
	}
	
	public override long GetModifiedTime()
	{
		return mData.ModifedTime;
	}
	
	public override Uri GetUri()
	{
		return mData.Uri;
	}
	
	/// <summary>
	/// Reads always come from the cloud object; the offline mirror is only written.
	/// </summary>
	public override object Get(string key)
	{
		return mData[key];
	}
	
	/// <summary>
	/// Writes go to the cloud object and, when present, to the mirror, keeping both key sets alike.
	/// </summary>
	public override void Set(string key, object value)
	{
		mData[key] = value;

		if (offlineData != null)
			offlineData[key] = value;
	}
	
	public override bool GetBoolean(string key)
	{
		return mData.GetBoolean(key);
	}
	
	public override bool GetBoolean(string key, bool fallback)
	{
		return mData.GetBoolean(key, fallback);
	}
	
	public override byte[] GetByteArray(string key)
	{
		return mData.GetByteArray(key);
	}
	
	public override double GetDouble(string key)
	{
		return mData.GetDouble(key);
	}

	public override double GetSingle(string key)
	{
		return mData.GetDouble(key);
	}
	
	public override double GetDouble(string key, double fallback)
	{
		return mData.GetDouble(key, fallback);
	}
	
	public override int GetInt(string key)
	{
		return mData.GetInt(key);
	}
	
	public override int GetInt(string key, int fallback)
	{
		return mData.GetInt(key, fallback);
	}
	
	public override JsonArray GetJsonArray(string key)
	{
		return mData.GetJsonArray(key);
	}
	
	public override JsonObject GetJsonObject(string key)
	{
		return mData.GetJsonObject(key);
	}
	
	public override long GetLong(string key)
	{
		return mData.GetLong(key);
	}
	
	public override long GetLong(string key, long fallback)
	{
		return mData.GetLong(key, fallback);
	}
	
	public override string GetString(string key, string fallback)
	{
		return mData.GetString(key, fallback);
	}
	
	public override string GetString(string key)
	{
		return mData.GetString(key);
	}
	
	public override Uri GetUri(string key)
	{
		return mData.GetUri(key);
	}
	
	public override bool Has(string key)
	{
		return mData.Has(key);
	}
	
	public override IEnumerable<string> Keys()
	{
		return mData.Keys();
	}
	
	public override void Remove(string key)
	{
		mData.Remove(key);
		
		if (offlineData != null)
			offlineData.Remove(key);
	}
	
	/// <summary>
	/// Passes the caller's callback to the cloud save, so the base save state is not changed, then
	/// writes the mirror file at once without waiting for the upload.
	/// </summary>
	public override void Save(KiiObjectCallback callback)
	{
		mData.Save(callback);
		
		if (offlineData != null)
		{
			offlineData.SaveOffline();
		}
		else
		{
			Debug.LogError("Shouldn't save an object without an offline version");
		}
	}
	
	public OfflineSerialisedData OfflineData
	{
		get
		{
			if (offlineData == null)
			{
				Debug.LogError("Offline data is null");
			}
			return offlineData;
		}
	}

	public override void SaveOffline()
	{
		if (offlineData != null)
		{
			offlineData.SaveOffline();
		}
		else
		{
			Debug.LogError("Shouldn't offline save an object without an offline version");
		}
	}

	/// <summary>
	/// Unlike Save, reports through SaveCallback so the state set by SaveOnline advances to
	/// Finished or Error.
	/// </summary>
	public override void vSaveOnline()
	{	
		mData.Save(SaveCallback);
	}
}

/// <summary>
/// Derives from the global SerialisedData because its nested SerialisedData class hides the outer
/// name inside this class.
/// </summary>
public class OfflineSerialisedData : global::SerialisedData
{
	public static string OBJ_NAME = "VME_OBJ_NAME";

	/// <summary>
	/// Cached for the process after the first read of the native external storage directory.
	/// </summary>
	private static string mRootDirectory;
	
	public static string rootDirectory
	{
		get
		{
			if (mRootDirectory == null)
			{
				mRootDirectory = CallNative.GetExternalStorageDir() + "/Dranevik/";
			}
			return mRootDirectory;
		}
	}
	
	/// <summary>
	/// Uses the current username from ExternalData, not the username of any instance.
	/// </summary>
	public static string iconFilename(int slot)
	{
		string currentDirectory = rootDirectory + DRANEVIK.ExternalData.GetCurrentUsername() + "/__Icons/";
		return currentDirectory + "Icon" + slot + ".png";
	}
	
	public static string modelFilename(int slot)
	{
		string currentDirectory = rootDirectory + DRANEVIK.ExternalData.GetCurrentUsername() + "/__Models/";
		return currentDirectory + "Model" + slot + ".bin";
	}
	
	/// <summary>
	/// Example: user "u", bucket "B", data "D" gives rootDirectory + "u/B/D"; an empty user uses
	/// the "cache" folder and an empty data name the file "__bucket". Load and SaveOffline build
	/// the same path inline, so the three must stay alike.
	/// </summary>
	public static string GetFilename(string userName, string bucketName, string dataName)
	{
		string directory;
		if (userName == null || userName == string.Empty)
		{
			directory = rootDirectory + "cache" + "/" + bucketName;
		}
		else
		{
			directory = rootDirectory + userName + "/" + bucketName;
		}
		
		string filename;
		if (dataName == null || dataName == string.Empty)
		{
			filename = directory + "/" + "__bucket";
		}
		else
		{
			filename =  directory + "/" + dataName;
		}
		
		return filename;
	}

	private string username;
	private string bucketName;
	private string dataName;
	
	private long createdTime;
	
	/// <summary>
	/// Values seen by Has, Keys and the file; Set writes here unless UnsafeSet is on.
	/// </summary>
	private Dictionary<string, object> mData;
	/// <summary>
	/// Filled by Set while UnsafeSet is on, read only as a fallback when mData lacks a key, and
	/// merged over mData by SaveOffline. Null until UnsafeSet is first assigned.
	/// </summary>
	private Dictionary<string, object> unsafeData;
	
	/// <summary>
	/// Built by SaveOffline and read by vSaveOnline, so vSaveOnline needs a SaveOffline first.
	/// </summary>
	private SerialisedData serialisedData;
	
	/// <summary>
	/// The shape written to and read from the encrypted file.
	/// </summary>
	private class SerialisedData
	{
		public Dictionary<string, object> data;
		public long createdTime;
		public long modifiedTime;
	}
	
	private enum EntryType
	{
		Int,
		Bool,
		String,
	}
	
	public OfflineSerialisedData(string _username, string _bucketName, string _dataName)
	{
		username = _username;
		bucketName = _bucketName;
		dataName = _dataName;
		
		mData = new Dictionary<string, object>();
		// -1 marks a creation time not yet known; Append or Load replaces it.
		createdTime = -1;
	}

	public override string GetName()
	{
		return username + " " + bucketName + " " + dataName;
	}

	/// <summary>
	/// Each value is taken as a string where possible, then as a boolean; if both fail its value is
	/// kept as it is.
	/// </summary>
	public void Append(KiiObject obj)
	{
		foreach(string key in obj.Keys())
		{
			try
			{
				mData[key] = obj.GetString(key);
			}
			catch (IllegalKiiBaseObjectFormatException exc)
			{
				try
				{
					mData[key] = obj.GetBoolean(key);
				}
				catch (IllegalKiiBaseObjectFormatException exc2)
				{
					mData[key] = obj[key];
				}
			}
		}
		
		// Keys already held and absent from obj stay in place.
		createdTime = obj.CreatedTime;
	}
	
	public override long GetCreatedTime()
	{
		return createdTime;
	}
	
	public override long GetModifiedTime()
	{
		Debug.LogError("Offline cache does not save the modified time");
		return 0;
	}
	
	public override Uri GetUri()
	{
		Debug.LogError("Offline function not yet implemented");
		return null;
	}
	
	private bool _UnsafeSet = false;
	public bool UnsafeSet
	{
		get
		{
			return _UnsafeSet;
		}
		// Any assignment, true or false, creates the unsafe dictionary, so Set never writes into
		// null here.
		set
		{
			_UnsafeSet = value;
			
			if (unsafeData == null)
			{
				unsafeData = new Dictionary<string, object>();
			}
		}
	}
	
	/// <summary>
	/// A key missing from mData raises, and the catch looks it up in unsafeData; if that is null or
	/// lacks the key too, the exception from that lookup reaches the caller.
	/// </summary>
	public override object Get(string key)
	{
		try 
		{
			return mData[key];
		}
		catch(Exception e)
		{
			return unsafeData[key];
		}
	}
	
	public override void Set(string key, object value)
	{
		if(UnsafeSet)
		{
			unsafeData[key] = value;
		}
		else
		{
			mData[key] = value;
		}
	}
	
	public override bool GetBoolean(string key)
	{
		// Convert handles strings such as "True" as well as stored booleans.
		return System.Convert.ToBoolean(Get(key));
	}
	
	public override bool GetBoolean(string key, bool fallback)
	{
		Debug.LogError("Offline function not yet implemented");
		return false;
	}
	
	public override byte[] GetByteArray(string key)
	{
		Debug.LogError("Offline function not yet implemented");
		return null;
	}
	
	public override double GetDouble(string key)
	{
		Debug.LogError("Offline function not yet implemented");
		return -1;
	}
	
	public override double GetSingle(string key)
	{
		return System.Convert.ToSingle(Get(key));
	}

	public override double GetDouble(string key, double fallback)
	{
		Debug.LogError("Offline function not yet implemented");
		return -1;
	}
	
	public override int GetInt(string key)
	{
		// Stored strings such as "12" convert to 12, so values kept as strings by Append still
		// read as numbers.
		return System.Convert.ToInt32(Get(key));
	}
	
	/// <summary>
	/// Any failure, a missing key or a value that does not convert, yields the fallback. Example:
	/// GetInt("VideoGems", 0) on a fresh instance returns 0.
	/// </summary>
	public override int GetInt(string key, int fallback)
	{
		try
		{
			return GetInt(key);
		}
		catch(Exception e)
		{
			return fallback;
		}
	}
	
	/// <summary>
	/// Parses the stored value's string form as JSON.
	/// </summary>
	public override JsonArray GetJsonArray(string key)
	{
		return new JsonArray(GetString(key));
	}
	
	public override JsonObject GetJsonObject(string key)
	{
		Debug.LogError("Offline function not yet implemented");
		return null;
	}
	
	public override long GetLong(string key)
	{
		Debug.LogError("Offline function not yet implemented");
		return -1;
	}
	
	public override long GetLong(string key, long fallback)
	{
		Debug.LogError("Offline function not yet implemented");
		return -1;
	}
	
	/// <summary>
	/// Tries mData, then unsafeData, then the fallback; a stored null also falls through because
	/// calling ToString on it throws.
	/// </summary>
	public override string GetString(string key, string fallback)
	{
		try
		{
			return mData[key].ToString();
		}
		catch(Exception e)
		{
			try
			{
				return unsafeData[key].ToString();
			}
			catch(Exception e2)
			{
				return fallback;
			}
		}
	}
	
	public override string GetString(string key)
	{
		try
		{
			return mData[key].ToString();
		}
		catch(Exception e)
		{
			return unsafeData[key].ToString();
		}
	}
	
	public override Uri GetUri(string key)
	{
		Debug.LogError("Offline function not yet implemented");
		return null;
	}
	
	/// <summary>
	/// Sees only mData, so keys written while UnsafeSet is on are not reported.
	/// </summary>
	public override bool Has(string key)
	{
		return mData.ContainsKey(key);
	}
	
	public override IEnumerable<string> Keys()
	{
		return mData.Keys;
	}
	
	public override void Remove(string key)
	{
		Debug.LogError("Offline function not yet implemented");
	}
	
	/// <summary>
	/// Returns false without change when no file exists; otherwise replaces mData and createdTime
	/// with the decrypted file contents, leaving unsafeData as it was.
	/// </summary>
	public bool Load()
	{
		string directory;
		if (username == null || username == string.Empty)
		{
			directory = rootDirectory + "cache" + "/" + bucketName;
		}
		else
		{
			directory = rootDirectory + username + "/" + bucketName;
		}
		
		string filename;
		if (dataName == null || dataName == string.Empty)
		{
			filename = directory + "/" + "__bucket";
		}
		else
		{
			filename =  directory + "/" + dataName;
		}
		
		if (!File.Exists(filename))
		{
			return false;
		}
		
		string data = File.ReadAllText(filename);
		data = DRANEVIK.DataSecurity.Instance.Decrypt(data);
		SerialisedData output = Storage.Deserialize<SerialisedData>(data);
		
		mData = output.data;
		createdTime = output.createdTime;

		return true;
	}
	
	public override void Save(KiiObjectCallback callback = null)
	{
		Debug.LogError("Dont use this save anymore");
	}
	
	public override void SaveOffline()
	{
		serialisedData = new SerialisedData();

		// With unsafe values a merged copy is written, and an unsafeData value wins over an mData
		// value of the same key.
		if(unsafeData != null)
		{
			serialisedData.data = new Dictionary<string, object>();
			
			foreach(KeyValuePair<string, object> entry in mData)
			{
				serialisedData.data[entry.Key] = entry.Value;
			}
			
			foreach(KeyValuePair<string, object> entry in unsafeData)
			{
				serialisedData.data[entry.Key] = entry.Value;
			}
		}
		else
		{
			serialisedData.data = mData;
		}
		
		serialisedData.createdTime = createdTime;
		
		string directory;
		if (username == null || username == string.Empty)
		{
			directory = rootDirectory + "cache" + "/" + bucketName;
		}
		else
		{
			directory = rootDirectory + username + "/" + bucketName;
		}
		
		string filename;
		if (dataName == null || dataName == string.Empty)
		{
			filename = directory + "/" + "__bucket";
		}
		else
		{
			filename =  directory + "/" + dataName;
		}

		string s = Storage.SerializeToString(serialisedData);
		// Resetting to mData after serialising means vSaveOnline later uploads only mData entries,
		// never unsafeData ones.
		serialisedData.data = mData;
		
		// Creates the user and bucket folders on the first save.
		if (!Directory.Exists(directory))
		{
			Directory.CreateDirectory(directory);
		}
		
		File.WriteAllText(filename, DRANEVIK.DataSecurity.Instance.Encrypt(s));
	}

	public override void vSaveOnline()
	{
		KiiBucket bucket = DRANEVIK.SingletonComponent<DRANEVIK.AccountManager>.Instance.getBucket(username, bucketName);
		// Objects are matched by their OBJ_NAME field holding dataName.
		KiiQuery query = new KiiQuery(KiiClause.Equals(OBJ_NAME, dataName));

		bucket.Query(query, delegate(KiiQueryResult<KiiObject>result, Exception queryException)
		{
			if (queryException == null)
			{
				DRANEVIK.SingletonComponent<DRANEVIK.AccountManager>.Instance.ConnectionRefreshed();

				// Every matching object is overwritten and saved, each reporting to SaveCallback.
				foreach(KiiObject obj in result)
				{
					foreach(KeyValuePair<string, object> entry in serialisedData.data)
					{
						obj[entry.Key] = entry.Value;
					}
					obj.Save(SaveCallback);
				}
				
				// With no match a new object is created and tagged with OBJ_NAME so the next query
				// finds it.
				if (result.Count == 0)
				{
					KiiObject newObj = bucket.NewKiiObject();
					newObj[OBJ_NAME] = dataName;
					
					foreach(KeyValuePair<string, object> entry in serialisedData.data)
					{
						newObj[entry.Key] = entry.Value;
					}
					
					newObj.Save(SaveCallback);
				}
			}
			else
			{
				OnlineSaveError(queryException);
			}
		});
	}
}

public abstract class SerialisedData
{	
	/// <summary>
	/// Routes through Get and Set, so subclass rules such as UnsafeSet apply to indexer writes too.
	/// </summary>
	public object this[string key]
	{
		get
		{
			return Get(key);
		}
		set
		{
			Set(key, value);
		}
	}

	public abstract void SaveOffline();
	public abstract void vSaveOnline();
	
	public abstract string GetName();

	public abstract object Get(string key);
	public abstract void Set(string key, object value);
	
	public long CreatedTime {
		get {
			return GetCreatedTime();
		}
	}

	public abstract long GetCreatedTime();
	
	public long ModifiedTime {
		get {
			return GetModifiedTime();
		}
	}

	public abstract long GetModifiedTime();

	public Uri Uri {
		get {
			return GetUri();
		}
	}
	
	public abstract Uri GetUri();
	
	public abstract bool GetBoolean(string key);
	public abstract bool GetBoolean(string key, bool fallback);
	public abstract byte[] GetByteArray(string key);
	public abstract double GetDouble(string key);
	public abstract double GetSingle(string key);
	public abstract double GetDouble(string key, double fallback);
	public abstract int GetInt(string key);
	public abstract int GetInt(string key, int fallback);
	public abstract JsonArray GetJsonArray(string key);
	public abstract JsonObject GetJsonObject(string key);
	public abstract long GetLong(string key);
	public abstract long GetLong(string key, long fallback);
	public abstract string GetString(string key, string fallback);
	public abstract string GetString(string key);
	public abstract Uri GetUri(string key);
	public abstract bool Has(string key);
	public abstract IEnumerable<string> Keys();
	public abstract void Remove(string key);
	public abstract void Save(KiiObjectCallback callback);
	
	public enum State { Idle, Saving, Finished, Error }

	/// <summary>
	/// Private and never set back to Idle, so each instance starts at most one online save; later
	/// SaveOnline calls just return the current state.
	/// </summary>
	private State currentState = State.Idle;

	/// <summary>
	/// OfflineSerialisedData does not override this, so for it the call logs and returns null.
	/// </summary>
	public virtual KiiObject getKiiObject()
	{
		Debug.Log("ERROR: This is not a KiiSerialisedData");
		return null;
	}
	
	/// <summary>
	/// Returns the state so callers can poll: Saving while the upload runs, then Finished or Error.
	/// </summary>
	public State SaveOnline()
	{
		if(currentState == State.Idle)
		{
			Debug.Log("Saving online: " + this);

			vSaveOnline();
			
			currentState = State.Saving;
		}
		
		return currentState;
	}

	/// <summary>
	/// Success refreshes the connection and moves Saving to Finished; a call in any other state
	/// only logs.
	/// </summary>
	protected void SaveCallback(KiiObject obj, Exception queryException)
	{
		if(queryException == null)
		{
			DRANEVIK.SingletonComponent<DRANEVIK.AccountManager>.Instance.ConnectionRefreshed();

			if(currentState == State.Saving)
			{
				currentState = State.Finished;
			}
			else
			{
				Debug.Log("Save completed callback called when currentState is " + currentState + GetName());
			}
		}
		else
		{
			OnlineSaveError(queryException);
		}
	}

	/// <summary>
	/// Moves Saving to Error, then hands the exception to the account manager's handler whatever
	/// the state.
	/// </summary>
	protected void OnlineSaveError(Exception exception)
	{
		Debug.LogError("Kii save error: " + exception.Message);

		if(currentState == State.Saving)
		{
			currentState = State.Error;
		}
		else
		{
			Debug.LogError("Save error callback called when currentState is " + currentState);
		}
		
		DRANEVIK.SingletonComponent<DRANEVIK.AccountManager>.Instance.KiiErrorHandler(exception);
	}
}
