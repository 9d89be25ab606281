// Stand-in for the Heyzap ads SDK: rewarded video ads; a fetched ad is watched to the end once.
namespace Heyzap
{
	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);

		static AdDisplayListener _listener;
		static bool _available;

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			_listener = listener;
		}

		public static void Fetch()
		{
			_available = true;
			tell("available");
		}

		public static bool IsAvailable()
		{
			return _available;
		}

		public static void Show()
		{
			if(!_available)
			{
				tell("failed");
				return;
			}

			_available = false;
			tell("show");
			tell("incentivized_result_complete");
			tell("hide");
		}

		static void tell(string adState)
		{
			System.Console.WriteLine("[ads] " + adState);
			_listener?.Invoke(adState, string.Empty);
		}
	}
}
