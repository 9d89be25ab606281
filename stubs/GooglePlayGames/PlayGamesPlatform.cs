// Stand-in for the Google Play Games plug-in: the player on this machine signs in and has no
// friends; reported scores (the best per player and board) and achievement steps are kept while
// the program runs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform _instance;

		readonly LocalUser _localUser = new LocalUser();
		// board id -> user id -> best score
		readonly Dictionary<string, Dictionary<string, long>> _boards = new Dictionary<string, Dictionary<string, long>>();
		readonly Dictionary<string, int> _achievementSteps = new Dictionary<string, int>();

		public static void Activate()
		{
			if(_instance == null)
				_instance = new PlayGamesPlatform();

			UnityEngine.Social.Active = _instance;
		}

		public ILocalUser localUser { get { return _localUser; } }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if(!_localUser.authenticated)
			{
				callback(false);
				return;
			}

			if(!_boards.TryGetValue(board, out Dictionary<string, long> bests))
				_boards[board] = bests = new Dictionary<string, long>();

			if(!bests.TryGetValue(_localUser.id, out long best) || score > best)
				bests[_localUser.id] = score;

			System.Console.WriteLine("[social] score " + score + " reported to " + board + ", best " + bests[_localUser.id]);
			callback(true);
		}

		public ILeaderboard CreateLeaderboard()
		{
			return new Leaderboard(this);
		}

		public void ShowLeaderboardUI()
		{
			// This stub prints each board ranked by best score instead of opening the plug-in's
			// leaderboard screen.
			if(_boards.Count == 0)
				System.Console.WriteLine("[social] leaderboards: none");

			foreach(KeyValuePair<string, Dictionary<string, long>> board in _boards)
				System.Console.WriteLine("[social] leaderboard " + board.Key + ": " + string.Join(", ", ranked(board.Value).Select(score => score.userID + " " + score.value)));
		}

		public void IncrementAchievement(string id, int steps, Action<bool> callback)
		{
			if(!_localUser.authenticated)
			{
				callback(false);
				return;
			}

			// In this stub, steps add up without limit; the plug-in unlocks an incremental
			// achievement once its step total is reached.
			_achievementSteps.TryGetValue(id, out int total);
			_achievementSteps[id] = total + steps;

			System.Console.WriteLine("[social] achievement " + id + ": " + _achievementSteps[id] + " steps");
			callback(true);
		}

		static IScore[] ranked(IEnumerable<KeyValuePair<string, long>> bests)
		{
			return bests.OrderByDescending(best => best.Value).Select(best => (IScore)new Score(best.Key, best.Value)).ToArray();
		}

		// ---

		class LocalUser : ILocalUser
		{
			public string id { get; private set; } = string.Empty;
			public string userName { get; private set; } = string.Empty;
			public bool authenticated { get; private set; }
			public IUserProfile[] friends { get { return Array.Empty<IUserProfile>(); } }

			public void Authenticate(Action<bool> callback)
			{
				userName = Environment.UserName;
				id = "local_" + userName;
				authenticated = true;

				System.Console.WriteLine("[social] signed in: " + userName + " (" + id + ")");
				callback(true);
			}

			public void LoadFriends(Action<bool> callback)
			{
				callback(authenticated);
			}
		}

		class Score : IScore
		{
			public string userID { get; }
			public long value { get; }

			public Score(string userID, long value)
			{
				this.userID = userID;
				this.value = value;
			}
		}

		class Leaderboard : ILeaderboard
		{
			readonly PlayGamesPlatform _platform;
			string[] _userFilter;

			public string id { get; set; }
			public IScore[] scores { get; private set; } = Array.Empty<IScore>();

			public Leaderboard(PlayGamesPlatform platform)
			{
				_platform = platform;
			}

			public void SetUserFilter(string[] userIDs)
			{
				_userFilter = userIDs;
			}

			public void LoadScores(Action<bool> callback)
			{
				if(!_platform._localUser.authenticated)
				{
					callback(false);
					return;
				}

				Dictionary<string, long> bests = null;
				if(id != null)
					_platform._boards.TryGetValue(id, out bests);

				scores = ranked((bests ?? new Dictionary<string, long>()).Where(best => _userFilter == null || _userFilter.Contains(best.Key)));
				System.Console.WriteLine("[social] leaderboard " + id + ": " + scores.Length + " scores loaded");
				callback(true);
			}
		}
	}
}
