// Stand-in for SIS (Simple IAP System, billing plug-in, not rebuilt): the shop in the scene with its items by store id.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SIS
{
	public class ShopManager : MonoBehaviour
	{
		public static event Action<string> itemSelectedEvent;
		public static event Action<string> itemDeselectedEvent;

		private static ShopManager mInstance;

		// The shop's items by store id.
		public Dictionary<string, IAPItem> IAPItems = new Dictionary<string, IAPItem>();

		private void Awake()
		{
			mInstance = this;
		}

		// The shop in the scene, or null when there is none.
		public static ShopManager GetInstance()
		{
			return mInstance;
		}

		public static IAPItem GetIAPItem(string id)
		{
			return mInstance.IAPItems.GetValueOrDefault(id);
		}

		public static void ShowMessage(string text)
		{
			Debug.Log("Shop: " + text);
		}
	}
}
