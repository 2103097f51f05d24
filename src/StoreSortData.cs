/*
 * Loads an ordered list of strings through ExternalData.LoadAppObjectData and keeps it two ways:
 * an array from position to item and a dictionary from item to position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonOrg;
using System.Text;
using DRANEVIK;

public class StoreSortData {
	


	private static bool bDebug = true;
	private static string BUCKET_NAME =	"VME_STORE_SORT_DATA";
	private static string[] newList;
	private static Dictionary<string, int> sortData;

	public static void Load()
	{
		if (bDebug)
			VLog.error ("StoreSortData - Load");
		ExternalData.LoadAppObjectData(BUCKET_NAME, obj => { SetData(obj); }, false);
	}

	private static void SetData(SerialisedData obj)
	{
		
		if (bDebug)
			VLog.error("BrandData - SetData");
		{
			JsonArray list = obj.GetJsonArray("list");
			newList = new string[list.Length()];
			sortData = new Dictionary<string, int> (list.Length());
			for(int i = 0; i != list.Length(); ++i)
			{
				string item = list.GetString(i);
				newList[i] = item;
				// For a repeated item, the dictionary keeps its last index while the array keeps
				// both; for example, [a,b,a] maps a to 2.
				sortData[item] = i;
			}
		}
	}

	public static bool IsLoaded() {
		return (null != sortData);
	}

	public static string Get(int i) {
		return newList [i];
	}
	public static int Count
	{
		get {
			if (newList == null)
				return 0;
			else
				return  newList.Length;
		}
	}
    
	public static int Get(string data) {
		try
		{
			// A missing key, a null key, or any lookup before loading throws here and is returned
			// as -1.
			return sortData [data];
		}
		catch (Exception)
		{
			return -1;
		}
	}
}
