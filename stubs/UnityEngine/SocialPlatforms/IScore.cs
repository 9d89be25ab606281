// Stand-in for the Unity engine's social API: a player's score on a leaderboard.
namespace UnityEngine.SocialPlatforms
{
	public interface IScore
	{
		string userID { get; }
		long value { get; }
	}
}
