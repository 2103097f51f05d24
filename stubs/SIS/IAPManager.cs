// Stand-in for SIS (Simple IAP System, billing plug-in, not rebuilt): the purchase events. Billing answers unpaid; only a test's own ReportPurchase call reports a purchase.
using System;
using UnityEngine;

namespace SIS
{
	public class IAPManager : MonoBehaviour
	{
		public static event Action<string> purchaseSucceededEvent;
		public static event Action<string> purchaseFailedEvent;
		public static event Action<string> inventoryRequestFailedEvent;
		public static event Action<string> virtualPurchaseSucceededEvent;
		public static event Action<string, string> virtualPurchaseFailedEvent;

		public static void Reset()
		{
			purchaseSucceededEvent = null;
			purchaseFailedEvent = null;
			inventoryRequestFailedEvent = null;
			virtualPurchaseSucceededEvent = null;
			virtualPurchaseFailedEvent = null;
		}

		/// <summary>
		/// The store's report of a completed purchase of id; only a test calls this.
		/// </summary>
		public static void ReportPurchase(string id)
		{
			if (purchaseSucceededEvent != null)
			{
				purchaseSucceededEvent(id);
			}
		}
	}
}
