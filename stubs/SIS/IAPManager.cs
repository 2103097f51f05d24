// Stand-in for SIS (Simple IAP System, billing plug-in, not rebuilt): the purchase events. Billing answers unpaid; only a test's own ReportPurchase call reports a purchase.
using System;

namespace SIS
{
	public static class IAPManager
	{
		public static event Action<string> purchaseSucceededEvent;
		public static event Action<string> purchaseFailedEvent;
		public static event Action<string> inventoryRequestFailedEvent;
		public static event Action<string> virtualPurchaseSucceededEvent;
		public static event Action<string, string> virtualPurchaseFailedEvent;

		// The store's report of a completed purchase of id; only a test calls this.
		public static void ReportPurchase(string id)
		{
			if (purchaseSucceededEvent != null)
			{
				purchaseSucceededEvent(id);
			}
		}
	}
}
