// Stand-in for Unity Analytics: each custom event and transaction is printed.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>
		/// Unity's Analytics.CustomEvent returns an AnalyticsResult; this one returns nothing and
		/// only prints.
		/// </summary>
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string text = "[analytics] Unity " + customEventName;

			if(eventData != null)
			{
				foreach(KeyValuePair<string, object> pair in eventData)
					text += ", " + pair.Key + "=" + System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
			}

			System.Console.WriteLine(text);
		}

		public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			System.Console.WriteLine("[analytics] Unity transaction " + productId + ", " + amount.ToString(CultureInfo.InvariantCulture) + " " + currency + ", receipt " + receiptPurchaseData + ", signature " + signature);
		}
	}
}
