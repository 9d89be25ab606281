using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Tests
{
	/// <summary>
	/// Plays the race through the host's commands as a player would: reads the road ahead from
	/// `look` and steers with a finger on the left or right half of the screen.
	/// </summary>
	public static class Driver
	{
		public const string START = "click MainMenu/StartMenuBar/ContentLayout/StartGameButton";

		static readonly float[] _lanes = { -6, -2, 2, 6 };

		public class Item
		{
			public string name;
			public float x;
			public float ahead;
		}

		/// <summary>
		/// From the menu of a fresh install: the tutorial is switched off in the settings, then the
		/// race starts.
		/// </summary>
		public static void startRace(this Game game)
		{
			game.run("wait 6", "click MainMenu/StartMenuBar/ContentLayout/SettingsButton", "wait 0.7",
				"toggle MainMenu/SettingsPanel/ContentLayout/SecondRow/TutorialToggleButton", START, "wait 1");
		}

		public static float number(string look, string pattern)
		{
			return float.Parse(Regex.Match(look, pattern).Groups[1].Value, CultureInfo.InvariantCulture);
		}

		public static float cups(this Game game) { return number(game.look(), @"cups (\d+)"); }

		public static List<Item> ahead(string look)
		{
			Match match = Regex.Match(look, "ahead: (.*)");
			if(!match.Success) return new List<Item>();
			return match.Groups[1].Value.Split(", ").Select(entry => Regex.Match(entry, @"(\w+) x (-?\d+) in (-?\d+)")).Select(m => new Item() {
				name = m.Groups[1].Value,
				x = float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture),
				ahead = float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture)
			}).ToList();
		}

		/// <summary>
		/// Drives for up to the given seconds, heading for the nearest item ahead that the target
		/// picks (if any) and around concrete blocks; stops early when done says so.
		/// </summary>
		public static void drive(this Game game, float seconds, Func<Item, bool> target = null, Func<string, bool> done = null, bool avoidConcrete = true)
		{
			for(float time = 0; time < seconds; time += 0.1f) {
				string look = game.look();
				if(done != null && done(look)) break;
				if(!look.Contains("player: indefinite") && !look.Contains("player: uncontrollable")) break;

				float x = number(look, @"x (-?\d+\.\d)\n");
				List<Item> items = ahead(look);
				Item goal = target == null ? null : items.Where(item => item.ahead > 2 && target(item)).OrderBy(item => item.ahead).FirstOrDefault();
				float lane = goal != null ? goal.x : _lanes.OrderBy(l => Math.Abs(l - x)).First();

				if(avoidConcrete) {
					// a lane is out while a concrete block is near in it, or on the way to it: in a
					// lane crossed, or in the car's own lane until the car is out of it
					Func<float, float, bool> blocked = (l, horizon) => items.Any(item => item.name == "ObstacleConcrete" && item.ahead > -3
						&& (Math.Abs(item.x - l) < 1 ? item.ahead < horizon
						: Math.Abs(item.x - x) < 2 ? item.ahead < 3
						: item.x > Math.Min(l, x) && item.x < Math.Max(l, x) && item.ahead < 15));
					if(blocked(lane, goal != null ? goal.ahead : 45)) lane = _lanes.Where(l => !blocked(l, 45)).OrderBy(l => Math.Abs(l - lane)).DefaultIfEmpty(lane).First();
				}

				if(Math.Abs(lane - x) > 0.8f) game.run(lane > x ? "touch 1500 500" : "touch 400 500", "wait 0.1");
				else game.run("release", "wait 0.1");
			}
			game.run("release");
		}
	}
}
