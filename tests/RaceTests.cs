/*
 * Drives the game through races with a Game harness and checks the results. Each test opens a Game
 * in a using block, then either calls startRace or waits. drive steers toward items picked by a
 * filter until a stop condition on the look text holds. The checks read the look status text,
 * reflected values, the output of run and the saved PlayerPrefs.txt in the game's data folder. The
 * tests cover speeding up, pickups, crashing into the finish menu, restarting, pausing, road and
 * leaderboard rules, and how a broken obstacle resets.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	public class RaceTests
	{
		[Fact]
		public void theRaceSpeedsUpThroughItsGearsAndTheRoadGoesOn()
		{
			using(Game game = new Game()) {
				game.startRace();
				Assert.False((bool)game.value("doodleRace.DoodleRace", "instance.menuTheme.isPlaying"));
				Assert.True((bool)game.value("doodleRace.DoodleRace", "instance.mainTheme.isPlaying"));
				Assert.Contains("MainMenu/InstrumentPanel/PauseButton", game.look());

				game.drive(35);
				string look = game.look();
				Assert.Contains("player: indefinite,", look);
				// The status line gives speed with one decimal and distance in km, and
				// Driver.number pulls out the captured number. The whole look is passed as the
				// message, so a failure shows the screen.
				Assert.True(Driver.number(look, @"speed (\d+\.\d) km/h") >= 50, look);
				Assert.True(Driver.number(look, @"distance (\d+\.\d+) km") > 0.3f, look);
			}
		}
	}
}
namespace Tests
{
	public class PickupTests
	{
		[Fact]
		public void cupsBoostersBarrelsAndOilActOnTheCar()
		{
			using(Game game = new Game(seed: 3)) {
				game.startRace();

				// a cup adds to the count
				game.drive(90, item => item.name == "BonusGold", look => Driver.number(look, @"cups (\d+)") > 0);
				Assert.True(game.cups() >= 1);

				// a booster pickup charges the vehicle's booster; a concrete block then uses it
				game.drive(90, item => item.name == "BoostRam", look => look.Contains("(charged)"));
				Assert.Contains("booster BoostRam (charged)", game.look());
				// avoidConcrete false lets the drive hit the block, and the drive stops once the
				// charge is spent. Staying indefinite rather than crashing shows that the charged
				// booster took the hit.
				game.drive(40, item => item.name == "ObstacleConcrete", look => !look.Contains("(charged)"), avoidConcrete: false);
				Assert.Contains("player: indefinite", game.look());
				Assert.Contains("booster BoostRam,", game.look());

				// a water barrel takes a gear away
				float threshold = (float)game.value("doodleRace.DoodleRace", "instance.player.speedThreshold");
				game.drive(60, item => item.name == "ObstacleReduction", look => (float)game.value("doodleRace.DoodleRace", "instance.player.speedThreshold") < threshold);
				Assert.True((float)game.value("doodleRace.DoodleRace", "instance.player.speedThreshold") < threshold);

				// oil takes control away for a moment
				game.drive(90, item => item.name == "OilPuddle", look => look.Contains("player: uncontrollable"));
				Assert.Contains("player: uncontrollable", game.look());
				// Control comes back within 1.5 seconds of the oil.
				Assert.Contains("player: indefinite", game.run("wait 1.5", "look"));
			}
		}
	}
}
namespace Tests
{
	public class GameOverTests
	{
		/// <summary>
		/// Steers into a concrete block with avoidance off until the status reads crash.
		/// </summary>
		static void crash(Game game)
		{
			game.drive(60, item => item.name == "ObstacleConcrete", look => look.Contains("player: crash"), avoidConcrete: false);
		}

		[Fact]
		public void aConcreteHitEndsTheRunWithSlowMotionTheFinishMenuAndTheBestsReported()
		{
			using(Game game = new Game(seed: 5)) {
				game.startRace();
				crash(game);
				Assert.Contains("player: crash", game.look());
				game.run("wait 0.6");
				// Slow motion shows as a timeScale below 1 on the UnityEngine.Time stub, read 0.6
				// seconds after the crash.
				Assert.True((float)game.value("UnityEngine.Time", "timeScale", "Stubs") < 1);

				// The social log lines appear in the output of the wait, not in look, so the
				// leaderboard reports are matched here.
				string output = game.run("wait 3.5");
				Assert.Contains("open: MainMenu/FinishMenuBar", game.look());
				// The crash ends the first game session.
				Assert.Equal(1, game.value("doodleRace.SettingManager", "instance.gameSessionOverall"));
				Assert.Matches(@"\[social\] score \d+ reported to YOUR_DISTANCE_LEADERBOARD_ID", output);
				Assert.Matches(@"\[social\] score \d+ reported to YOUR_SPEED_LEADERBOARD_ID", output);
				Assert.Contains("score_top=", System.IO.File.ReadAllText(System.IO.Path.Combine(game.dataPath, "PlayerPrefs.txt")));
			}
		}

		[Fact]
		public void theFinishMenusStartButtonReloadsTheLevelAndTheNextRaceStartsAtOnce()
		{
			using(Game game = new Game(seed: 5)) {
				game.startRace();
				crash(game);
				game.run("wait 4", "click MainMenu/FinishMenuBar/ContentLayout/StartGameButton", "wait 1.6");
				// 1.6 seconds after the click a fade is still on screen while the level reloads.
				Assert.Contains("fade:", game.look());

				// 2.5 seconds later the new race is already running without a start menu, and its
				// distance is back under 0.1 km.
				string look = game.run("wait 2.5", "look");
				Assert.DoesNotContain("fade:", look);
				Assert.DoesNotContain("FinishMenuBar", look);
				Assert.Contains("player: indefinite, speed", look);
				Assert.True(Driver.number(look, @"distance (\d+\.\d+) km") < 0.1f, look);
				Assert.Contains("MainMenu/InstrumentPanel/PauseButton", look);
			}
		}
	}

	public class PauseTests
	{
		[Fact]
		public void theBackKeyAndTheAppGoingToTheBackgroundPauseTheRace()
		{
			using(Game game = new Game()) {
				game.startRace();
				string look = game.run("key Escape", "look");
				Assert.Contains("paused", look);
				Assert.Contains("MainMenu/PauseMenuPanel", look);
				float distance = Driver.number(look, @"distance (\d+\.\d+) km");
				// While paused, the distance must not change over two seconds. The floats are
				// compared exactly.
				Assert.Equal(distance, Driver.number(game.run("wait 2", "look"), @"distance (\d+\.\d+) km"));

				Assert.DoesNotContain("paused", game.run("wait 1", "key Escape", "look"));

				// pause then resume stands for the app leaving and returning, and the race must
				// stay paused afterwards. The cups set from the console have been written to the
				// prefs file by then.
				game.run("console cups 42", "pause", "resume");
				Assert.Contains("paused", game.look());
				Assert.Contains("cups=42", System.IO.File.ReadAllText(System.IO.Path.Combine(game.dataPath, "PlayerPrefs.txt")));
				Assert.DoesNotContain("paused", game.run("click MainMenu/PauseMenuPanel/ResumeButton", "look"));
			}
		}
	}

	public class RoadRuleTests
	{
		[Fact]
		public void aRailwayCrossingIsLaidWhenItsOddsComeButNeverTwiceInARow()
		{
			using(Game game = new Game()) {
				game.run("wait 1");
				dynamic road = game.value("doodleRace.DoodleRace", "instance.roadManager");
				// overrideProbabilities makes the odds set here take effect. With avenue and cross
				// at 0 and railway at 1, the next addItem can only lay a railway.
				road.overrideProbabilities = true;
				road.avenueProbability = 0f;
				road.crossProbability = 0f;
				road.railwayProbability = 1f;

				road.addItem();
				Assert.True(road.hasRailway);
				// The newest road element is the last child of the road transform.
				Assert.Equal("RoadElement_railway", road.transform.GetChild(road.transform.childCount - 1).name);
				// The same odds of 1 give no railway straight after one.
				road.addItem();
				Assert.False(road.hasRailway);
			}
		}

		[Fact]
		public void theFriendToOvertakeIsTheNearestScoreBelowTheDistance()
		{
			using(Game game = new Game()) {
				object social = game.value("doodleRace.SocialDecorator", "instance");
				Type scoreType = game.type("Stubs", "UnityEngine.SocialPlatforms.IScore");
				// IScore is a type from the Stubs assembly, known only at run time. So the list is
				// built as a List of it by reflection and written into the private trip
				// leaderboard field.
				System.Collections.IList scores = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(scoreType));
				foreach(var score in new[] { ("slow", 100L), ("near", 300L), ("far", 500L) }) {
					scores.Add(Activator.CreateInstance(game.type("Stubs", "GooglePlayGames.PlayGamesPlatform+Score"), score.Item1, score.Item2));
				}
				social.GetType().GetField("_tripLeaderboardList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(social, scores);

				// a distance of 2000 is a score of 400
				Assert.Equal("near", scoreType.GetProperty("userID").GetValue(game.invoke(social, "getOvertakingFriend", 2000f)));
				// No friend is returned for a distance this small.
				Assert.Null(game.invoke(social, "getOvertakingFriend", 400f));
			}
		}

		[Fact]
		public void anObstacleWithoutAHitSoundBreaksBlinksOutAndComesBackWhole()
		{
			using(Game game = new Game()) {
				// Builds a Barrier with a BarrierController. Renaming its SoundHit child leaves it
				// with no hit sound.
				dynamic obstacle = game.call("Host", "Host.Prefabs", "obstacle", "Barrier", game.type("DoodleRace", "doodleRace.BarrierController"), false);
				obstacle.transform.FindChild("SoundHit").gameObject.name = "Silence";
				obstacle.SetActive(true);

				game.invoke(game.componentOf(obstacle, "doodleRace.BarrierController"), "explode");
				// Seven seconds after the explosion the obstacle has turned itself off. It is back
				// in its solid form with the broken part hidden.
				game.run("wait 7");
				Assert.False(obstacle.activeSelf);
				Assert.True(obstacle.transform.FindChild("Solid").gameObject.activeSelf);
				Assert.False(obstacle.transform.FindChild("Broken").gameObject.activeSelf);
			}
		}
	}
}
