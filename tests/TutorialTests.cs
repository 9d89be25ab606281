/*
 * Plays a first race with the tutorial on. Steering, hitting a water barrel, taking a cup and
 * crashing move it through its slides in order, and the next race has no tutorial. Other tests
 * send each debug console command and check its log output and the settings it sets, and run
 * teaser mode, which starts racing and crashes on a cue. slide reads the current slide name by
 * reflection, and passSlide drives until that name changes.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	public class TutorialTests
	{
		static string slide(Game game)
		{
			return (string)game.value("doodleRace.DoodleRace", "instance.mainMenu.tutorialPanel.currentSlide");
		}

		/// <summary>
		/// Drives (toward the named items, if any) until the tutorial moves past the slide.
		/// </summary>
		static void passSlide(Game game, string current, string item = null)
		{
			// With no item the target filter matches nothing, so the drive simply goes on until
			// the slide name differs from current.
			game.drive(90, target => item != null && target.name.StartsWith(item), look => slide(game) != current);
		}

		[Fact]
		public void theFirstRaceTeachesSlideBySlideAndTheNextHasNoTutorial()
		{
			using(Game game = new Game(seed: 2)) {
				List<string> slides = new List<string>();
				game.run("wait 6", Driver.START, "wait 3");
				Assert.Contains("MainMenu/TutorialPanel/ContentLayout/StateCommon/Text: Tap the left or right half of the screen to steer", game.look());
				Assert.Contains("MainMenu/TutorialInput", game.look());

				// steering past half moves on, once the slide has been read
				game.run("wait 5", "touch 1800 500", "wait 0.5", "release", "touch 200 500", "wait 0.5", "release", "wait 3");
				slides.Add(slide(game));
				game.run("wait 8");
				slides.Add(slide(game));
				// Concrete blocks have zero odds while the tutorial runs, so only the later forced
				// crash ends the race.
				Assert.Equal(0, (float)game.value("doodleRace.DoodleRace", "instance.obstacleManager.concreteProbability"));

				passSlide(game, "tutorial_hit_barrel", "ObstacleReduction");
				game.run("wait 3");
				slides.Add(slide(game));
				Assert.Contains("MainMenu/TutorialPanel/ContentLayout/StateCup/FirstLine/Text: Collect cups", game.look());

				passSlide(game, "tutorial_hit_cup", "Bonus");
				game.run("wait 3");
				slides.Add(slide(game));
				// The slide names are gathered after each step and compared in one go, so the
				// order itself is checked.
				Assert.Equal(new[] { "tutorial_no_brakes", "tutorial_hit_barrel", "tutorial_hit_cup", "tutorial_hit_obstacle" }, slides);

				game.drive(90, target => target.name == "ObstacleConcrete", look => look.Contains("player: crash"), avoidConcrete: false);
				string look = game.run("wait 4", "look");
				// The end slide may be either crash or lose.
				Assert.Matches("tutorial_(crash|lose)", slide(game));
				Assert.Contains("open: MainMenu/FinishMenuBar", look);
				Assert.False((bool)game.value("doodleRace.SettingManager", "instance.tutorialEnabled"));

				look = game.run("click MainMenu/FinishMenuBar/ContentLayout/StartGameButton", "wait 8", "look");
				Assert.DoesNotContain("TutorialPanel", look);
				// The next race uses the plain ObstacleManager type.
				Assert.Equal("ObstacleManager", game.value("doodleRace.DoodleRace", "instance.obstacleManager").GetType().Name);
			}
		}
	}
}
namespace Tests
{
	public class ConsoleTests
	{
		[Fact]
		public void theDebugConsoleRunsEachCommandAndWarnsOfAWrongOne()
		{
			using(Game game = new Game()) {
				game.run("wait 1");
				Assert.Contains("warning: Console command list:", game.run("console ?"));
				Assert.Contains("[ads] mediation test suite opens", game.run("console ads"));
				// Clearing and then logging gives no warning, unlike the help listing above.
				Assert.DoesNotContain("warning", game.run("console clear", "console log"));

				game.run("console cups 120", "console games 12", "console tutorial 0");
				Assert.Equal(120, game.value("doodleRace.SettingManager", "instance.cups"));
				Assert.Equal(12, game.value("doodleRace.SettingManager", "instance.gameSessionOverall"));
				Assert.False((bool)game.value("doodleRace.SettingManager", "instance.tutorialEnabled"));
				game.run("console tutorial 1");
				Assert.True((bool)game.value("doodleRace.SettingManager", "instance.tutorialEnabled"));

				// notify 1 schedules one notification 9 or 10 seconds away with a title and body.
				// notify 0 cancels it and reports a count of 1.
				Assert.Matches(@"\[notifications\] scheduled in (9|10) s: .* - .+", game.run("console notify 1"));
				Assert.Contains("[notifications] cancelled all (1)", game.run("console notify 0"));

				Assert.Contains("warning: Unknown command: \"jump high\"", game.run("console jump high"));
			}
		}
	}

	public class TeaserTests
	{
		[Fact]
		public void theTeaserRacesAtOnceAndCrashesOnCue()
		{
			// In teaser mode the race runs one second in with no start menu. The player is still
			// running at 22.5 seconds, has crashed by 23.5, and the finish menu opens after that.
			using(Game game = new Game(teaser: true)) {
				string look = game.run("wait 1", "look");
				Assert.Contains("player: indefinite, speed", look);
				Assert.DoesNotContain("StartMenuBar", look);

				Assert.Contains("player: indefinite", game.run("wait 21.5", "look"));
				Assert.Contains("player: crash", game.run("wait 1", "look"));
				Assert.Contains("open: MainMenu/FinishMenuBar", game.run("wait 4", "look"));
			}
		}
	}
}
