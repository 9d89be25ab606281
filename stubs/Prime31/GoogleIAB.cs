// Stand-in for the Prime31 Google Play billing plug-in: a store that answers unpaid.
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIAB
	{
		// every product sells at the lowest price tier
		const string _price = "$0.99";
		const string _currency = "USD";
		// BILLING_RESPONSE_RESULT_ERROR
		const int _responseError = 6;

		static readonly HashSet<string> _granted = new HashSet<string>();

		public static void init(string key)
		{
			System.Console.WriteLine("[store] billing supported");
			GoogleIABManager.raiseBillingSupported();
		}

		public static void queryInventory(string[] skus)
		{
			List<GooglePurchase> purchases = new List<GooglePurchase>();
			List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();

			foreach(string sku in skus)
			{
				products.Add(new GoogleSkuInfo(sku, _price, _currency));

				if(_granted.Contains(sku))
					purchases.Add(new GooglePurchase(sku));
			}

			System.Console.WriteLine("[store] inventory: " + products.Count + " products, " + purchases.Count + " owned");
			GoogleIABManager.raiseQueryInventorySucceeded(purchases, products);
		}

		public static void purchaseProduct(string sku)
		{
			if(!_granted.Contains(sku))
			{
				string error = "not paid: " + sku;
				System.Console.WriteLine("[store] purchase failed: " + error + ", response: " + _responseError);
				GoogleIABManager.raisePurchaseFailed(error, _responseError);
				return;
			}

			System.Console.WriteLine("[store] purchase succeeded: " + sku);
			GoogleIABManager.raisePurchaseSucceeded(new GooglePurchase(sku));
		}

		// test: only a test's own call may mark a product bought
		public static void grantPurchase(string sku)
		{
			_granted.Add(sku);
		}
	}
}
