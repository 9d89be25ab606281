// Stand-in for the GameAnalytics SDK: each event is printed.
namespace GameAnalyticsSDK
{
	/// <summary>
	/// Only Start and Complete exist here; the SDK's enum also has Undefined and Fail.
	/// </summary>
	public enum GAProgressionStatus { Start, Complete }

	/// <summary>
	/// Only Error exists here; the SDK also has Undefined, Debug, Info, Warning and Critical.
	/// </summary>
	public enum GAErrorSeverity { Error }

	public enum GAResourceFlowType { Source, Sink }

	public static class GameAnalytics
	{
		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
		{
			report("progression " + progressionStatus + " " + progression01 + ":" + progression02);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
		{
			report("progression " + progressionStatus + " " + progression01 + ", score " + score);
		}

		public static void NewDesignEvent(string eventName)
		{
			report("design " + eventName);
		}

		public static void NewErrorEvent(GAErrorSeverity severity, string message)
		{
			report("error " + severity + ": " + message);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, int amount, string itemType, string itemId)
		{
			report("resource " + flowType + " " + amount + " " + currency + ", " + itemType + ":" + itemId);
		}

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			report("business " + amount + " " + currency + ", " + itemType + ":" + itemId + ", cart " + cartType + ", receipt " + receipt + ", signature " + signature);
		}

		static void report(string text)
		{
			System.Console.WriteLine("[analytics] GameAnalytics " + text);
		}
	}
}
