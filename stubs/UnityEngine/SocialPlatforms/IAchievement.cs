// Stand-in for the Unity engine's social API: a player's progress on one achievement.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}
}
