// Stand-in for the Prime31 Google Play billing plug-in: the billing events, raised at once by GoogleIAB.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;

#pragma warning disable CS0067 // a store that is always there and never verifies or consumes does not raise these
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;
#pragma warning restore CS0067

		internal static void raiseBillingSupported()
		{
			billingSupportedEvent?.Invoke();
		}

		internal static void raiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			queryInventorySucceededEvent?.Invoke(purchases, skus);
		}

		internal static void raisePurchaseSucceeded(GooglePurchase purchase)
		{
			purchaseSucceededEvent?.Invoke(purchase);
		}

		internal static void raisePurchaseFailed(string error, int response)
		{
			purchaseFailedEvent?.Invoke(error, response);
		}
	}
}
