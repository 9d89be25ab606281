// Stand-in for the Heyzap ads SDK: start-up and the mediation test suite.
namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		public static void Start(string publisherId, int flags)
		{
			System.Console.WriteLine("[ads] started for publisher " + publisherId);
		}

		public static void ShowMediationTestSuite()
		{
			System.Console.WriteLine("[ads] mediation test suite opens");
		}
	}
}
