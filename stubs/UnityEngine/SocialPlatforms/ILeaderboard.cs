// Stand-in for the Unity engine's social API: the scores of one board, loaded for some players.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILeaderboard
	{
		string id { get; set; }
		IScore[] scores { get; }

		void SetUserFilter(string[] userIDs);
		void LoadScores(Action<bool> callback);
	}
}
