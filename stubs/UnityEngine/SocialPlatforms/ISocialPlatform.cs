// Stand-in for the Unity engine's social API: a sign-in and leaderboard service (see Social).
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }

		void ReportScore(long score, string board, Action<bool> callback);
		ILeaderboard CreateLeaderboard();
		void ShowLeaderboardUI();
	}
}
