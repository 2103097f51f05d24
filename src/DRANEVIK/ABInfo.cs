/*
 * Holds bookkeeping for one loaded asset: its ids, type, status, file path, version and database
 * info. Callers can subscribe to hear of a failed load, keyed by asset ID.
 */
using UnityEngine;

namespace DRANEVIK
{
	public class ABInfo
	{
		public int id;
		public int instanceID;
		public AssetType assetType;
		public int subAssetType;
		public int status;
		public string filePath = string.Empty;
		public string assetID = string.Empty;
		public int version;
		public AssetInfo dbInfo;
		public int dataType;

		public event System.Action<string> assetLoadFailedEvent;
		
		/// <summary>
		/// Returns false when nobody is subscribed, so the caller can tell whether a failure was
		/// passed on to anyone.
		/// </summary>
		public bool CallFailedEvent()
		{
			if(assetLoadFailedEvent != null)
			{
				assetLoadFailedEvent(assetID);
				return true;
			}
			return false;
		}
	}
}
