/*
 * Checks the menus through the host: settings toggles and their effects across a restart, the
 * language switch, the support mail, sharing, the rate, ad, leaderboard and reminder services, and
 * the rules behind the info line and the notification bars. Most tests start a Game on a folder
 * made by Game.savedSettings, so a run begins past the tutorial with chosen bests, sessions and
 * gift index. Races end by steering into concrete with Driver until the player crashes, after
 * which the finish menu and bars appear. MenuRuleTests set fields of the settings and social
 * objects directly and call the notification methods, checking each rule on its own.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	public class SettingsTests
	{
		const string ROW = "MainMenu/SettingsPanel/ContentLayout/SecondRow/";
		const string INFO = "MainMenu/SettingsPanel/ContentLayout/InfoLine/Text: ";

		[Fact]
		public void eachToggleIsSavedReportedAndAppliedAndARestartFindsIt()
		{
			// the device's region changes between the two starts
			CultureInfo culture = CultureInfo.CurrentCulture;
			// Korean culture for the first run and US English for the second: the settings saved
			// in one region must load in the other.
			CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
			string dataPath;
			using(Game game = new Game()) {
				dataPath = game.dataPath;
				game.run("wait 6", "click MainMenu/StartMenuBar/ContentLayout/SettingsButton", "wait 1");

				Assert.Contains(INFO + "Sound is <color=white>off</color>", game.run("toggle " + ROW + "SoundToggleButton", "look"));
				// Sound off leaves only music, MusicOnly; with music off as well the mixer goes to
				// Silence.
				Assert.Equal("MusicOnly", game.value("UnityEngine.Audio.AudioMixerSnapshot", "current.name", "Stubs"));
				Assert.Contains(INFO + "Music is <color=white>off</color>", game.run("toggle " + ROW + "MusicToggleButton", "look"));
				Assert.Equal("Silence", game.value("UnityEngine.Audio.AudioMixerSnapshot", "current.name", "Stubs"));

				// effects start off on Android; on, they bring the higher quality and longer debris
				Assert.Contains(INFO + "Effects are <color=white>on</color>", game.run("toggle " + ROW + "FxToggleButton", "look"));
				// Effects on set quality level 1 and a DestructibleObstacle life of 4.
				Assert.Equal(1, game.call("Stubs", "UnityEngine.QualitySettings", "GetQualityLevel"));
				Assert.Equal(4f, game.value("doodleRace.DestructibleObstacle", "durationLife"));

				Assert.Contains(INFO + "Tutorial is <color=white>off</color>", game.run("toggle " + ROW + "TutorialToggleButton", "wait 0.1", "look"));
				// With the tutorial off, the race's obstacle manager is of the plain
				// ObstacleManager type.
				Assert.Equal("ObstacleManager", game.value("doodleRace.DoodleRace", "instance.obstacleManager").GetType().Name);

				Assert.Contains(INFO + "Battery saving is <color=white>on</color>", game.run("toggle " + ROW + "BatteryToggleButton", "look"));
				Assert.Equal(30, game.value("UnityEngine.Application", "targetFrameRate", "Stubs"));
			}

			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			using(Game game = new Game(dataPath)) {
				object settings = game.value("doodleRace.SettingManager", "instance");
				// Read back in the toggles' order, sound, music, effects, tutorial, battery; each
				// holds the value the first run left.
				Assert.Equal(new object[] { false, false, true, false, true }, new[] { "soundEnabled", "musicEnabled", "fxEnabled", "tutorialEnabled", "conserveBatteryEnabled" }
					.Select(name => settings.GetType().GetField(name).GetValue(settings)));
				// The frame rate and obstacle manager come back from the saved settings at launch,
				// before any toggle is touched.
				Assert.Equal(30, game.value("UnityEngine.Application", "targetFrameRate", "Stubs"));
				Assert.Equal("ObstacleManager", game.value("doodleRace.DoodleRace", "instance.obstacleManager").GetType().Name);
			}
			// Puts the thread's culture back for the tests that follow, which run one at a time.
			CultureInfo.CurrentCulture = culture;
		}

		[Fact]
		public void aLanguageButtonSwitchesTheTextsOnScreenAndReturnsToTheSettings()
		{
			using(Game game = new Game()) {
				game.run("wait 6", "click MainMenu/StartMenuBar/ContentLayout/SettingsButton", "wait 1",
					"click MainMenu/SettingsPanel/ContentLayout/FirstRow/LanguageButton", "wait 1");
				Assert.Contains("MainMenu/LanguagePanel", game.look());

				string look = game.run("click MainMenu/LanguagePanel/ContentLayout/SecondRow/RussianButton", "wait 1", "look");
				Assert.Equal("_ru", game.value("doodleRace.SettingManager", "instance.locale"));
				// After the switch the settings panel is open again, together with the start bar,
				// instruments and sensor panel.
				Assert.Contains("open: MainMenu/StartMenuBar, MainMenu/InstrumentPanel, MainMenu/SensorPanel, MainMenu/SettingsPanel", look);
				Assert.Contains(INFO + "Настройки", look);
				// Texts already on screen are redrawn, such as the label on the start road element
				// and the units of the instruments.
				Assert.Contains("DoodleRace/Items/RoadElement_start/Canvas/Text: Старт", look);
				Assert.Matches("MainMenu/InstrumentPanel/Distance/Text: [0-9.]+ км", look);
				Assert.Contains("MainMenu/InstrumentPanel/Speed/Text: 30 км/ч", look);
			}
		}
	}

	public class AboutTests
	{
		[Fact]
		public void theMailButtonOpensASupportMailWithTheTicket()
		{
			using(Game game = new Game()) {
				string output = game.run("wait 6", "click MainMenu/StartMenuBar/ContentLayout/SettingsButton", "wait 1",
					"click MainMenu/SettingsPanel/ContentLayout/FirstRow/AboutButton", "wait 1", "click MainMenu/AboutPanel/ContentLayout/MailButton");
				// The host prints the opened URL escaped; unescaping gives the subject and body as
				// plain text.
				string url = Uri.UnescapeDataString(Regex.Match(output, @"\[application\] open URL: (.*)").Groups[1].Value);
				Assert.StartsWith("mailto:support@game-support.example?subject=", url);
				Assert.Contains("Support Ticket&body=", url);
				// The ticket ID is eight upper-case hexadecimal digits on its own line.
				Assert.Matches(@"Ticket ID: [0-9A-F]{8}\n", url);
				// The operating system line uses the runtime's own description, so it matches
				// whichever system runs the tests.
				Assert.Contains("Operating System: " + System.Runtime.InteropServices.RuntimeInformation.OSDescription, url);
				Assert.Contains("App version: 1.0.6", url);
			}
		}
	}
}
namespace Tests
{
	public class ShareTests
	{
		[Fact]
		public void aRecordRunIsPreviewedAndSharedAsAPngWithItsText()
		{
			// earlier bests: a distance any run beats, a speed none does
			string dataPath = Game.savedSettings("version=1.0.6", "tutorial=0", "score_top=1", "speed_top=99999");
			using(Game game = new Game(dataPath)) {
				game.run("wait 6", Driver.START, "wait 1");
				// The record marker is on the road from the start, before the run has beaten
				// anything.
				Assert.Contains("DoodleRace/Items/RoadElement_record/Canvas/Text: New record!", game.look());
				game.drive(60, item => item.name == "ObstacleConcrete", look => look.Contains("player: crash"), avoidConcrete: false);

				// About 3.6 s after the crash the preview of the shared picture is up, and 3 s
				// later the finish menu opens.
				string look = game.run("wait 3.6", "look");
				Assert.Contains("MainMenu/SharePreview", look);
				Assert.Contains("MainMenu/SharePreview/ContentLayout/Icon_1/Text: New record!", look);
				Assert.Contains("open: MainMenu/FinishMenuBar", game.run("wait 3", "look"));

				string output = game.run("click MainMenu/FinishMenuBar/ContentLayout/ShareAndroidButton", "wait 1");
				Assert.Contains("MainMenu/SharePanel", game.look());
				// In the first second after the tap only the share panel shows; the activity
				// starts in the next second.
				Assert.DoesNotContain("startActivity", output);
				output = game.run("wait 1");
				Assert.Matches(@"\[android\] startActivity: .*android.intent.action.CHOOSER", output);
				Assert.Contains("android.intent.action.SEND", output);
				// The picture is written to the data folder and passed to the chooser as a file
				// URL.
				Assert.Contains("file://" + dataPath + "/ShareScreenShot.png", output);
				Assert.Matches("android.intent.extra.TEXT=New record: [0-9.]+ km with no brakes", output);

				byte[] png = File.ReadAllBytes(Path.Combine(dataPath, "ShareScreenShot.png"));
				Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
				// By the PNG standard the 8-byte signature and the IHDR chunk's length and type
				// come first, so bytes 16 to 19 hold the width and 20 to 23 the height,
				// big-endian; 1024 is 0x00000400, so only png[18] is nonzero, at 4.
				Assert.Equal(1024, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
				Assert.Equal(768, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
			}
		}

		[Fact]
		public void anOrdinaryRunIsSharedWithItsDistanceAndSpeed()
		{
			// earlier bests that no run beats
			string dataPath = Game.savedSettings("version=1.0.6", "tutorial=0", "score_top=99999", "speed_top=99999");
			using(Game game = new Game(dataPath)) {
				game.run("wait 6", Driver.START, "wait 1");
				game.drive(60, item => item.name == "ObstacleConcrete", look => look.Contains("player: crash"), avoidConcrete: false);

				// With neither best beaten, the shared text names the run's distance and speed
				// instead of a record.
				string output = game.run("wait 5", "click MainMenu/FinishMenuBar/ContentLayout/ShareAndroidButton", "wait 2");
				Assert.Matches("android.intent.extra.TEXT=I drove [0-9.]+ km at [0-9.]+ km/h with no brakes", output);
			}
		}
	}
}
namespace Tests
{
	public class ServiceTests
	{
		const string FINISH = "MainMenu/FinishMenuBar/ContentLayout/";

		/// <summary>
		/// Drives into concrete until the player crashes, then waits 4 s and returns what was
		/// printed, such as the leaderboard reports.
		/// </summary>
		static string crash(Game game, float seconds = 60)
		{
			game.drive(seconds, item => item.name == "ObstacleConcrete", look => look.Contains("player: crash"), avoidConcrete: false);
			return game.run("wait 4");
		}

		/// <summary>
		/// Settings an earlier run left: the tutorial done, this many sessions, the first free
		/// gift taken just now (so the next one is not ready).
		/// </summary>
		static string played(int sessions, int giftIndex = 1)
		{
			// The collection time is written by DateTime.Now.ToString in the thread's current
			// culture.
			return Game.savedSettings("version=1.0.6", "tutorial=0", "game_sessions=" + sessions, "free_gift_index=" + giftIndex,
				"free_gift_collected_time=" + DateTime.Now.ToString());
		}

		[Fact]
		public void theRateUsBarMarksTheGameRatedAndOpensTheStorePage()
		{
			// Sixteen sessions are as many as the notification rule test gives for the rate bar.
			using(Game game = new Game(played(16))) {
				// the newest vehicle, bought and taken into the race
				game.call("Stubs", "Prime31.GoogleIAB", "grantPurchase", MarketTests.skuOf(game, "Yacht"));
				game.run("wait 6", "click MainMenu/StartMenuBar/ContentLayout/MarketButton", "wait 2", "item 16", "wait 1",
					"click MainMenu/MarketPanel/ContentLayout/DescriptionLine/ButtonLabel/Buttons/BuyButton", "wait 1",
					"click MainMenu/MarketPanel/ContentLayout/DescriptionLine/ButtonLabel/Buttons/StartButton", "wait 1");

				// a distance over 125 (1.25 km), then the finish
				game.drive(150, done: look => Driver.number(look, @"distance (\d+\.\d+) km") > 1.3f);
				// The drive above stops at 1.3 km, a margin over the 1.25 km needed; only then is
				// the car steered into concrete.
				crash(game);
				string look = game.run("wait 3", "look");
				Assert.Contains("MainMenu/Notifications/RateUsLine/ContentLayout/Text: Like the game? Please rate us!", look);

				string output = game.run("click MainMenu/Notifications/RateUsLine/ContentLayout/YesButton", "wait 1");
				Assert.True((bool)game.value("doodleRace.SettingManager", "instance.gameRated"));
				Assert.Contains("[application] open URL: market://details?id=YOUR_ANDROID_APP_ID", output);
			}
		}

		[Fact]
		public void theEarnCupsBarShowsARewardedVideoThatCreditsFifteenCups()
		{
			using(Game game = new Game(played(6), seed: 1)) {
				game.run("wait 6", Driver.START, "wait 1");
				crash(game);
				// The earn bar may take several runs to appear; up to eight more races are played,
				// each restarted from the finish menu, until it does.
				for(int run = 0; run < 8 && !game.look().Contains("EarnCupstLine"); run++) {
					game.run("click " + FINISH + "StartGameButton", "wait 4");
					crash(game);
				}
				int cups = (int)game.cups();

				string output = game.run("click MainMenu/Notifications/EarnCupstLine/ContentLayout/StateEarn/YesButton", "wait 1");
				Assert.Contains("[ads] incentivized_result_complete", output);
				Assert.Equal(cups + 15, (int)game.cups());
				string look = game.run("wait 1", "look");
				Assert.Contains("MainMenu/Notifications/EarnCupstLine/ContentLayout/StateEarned/AmountText: 15", look);

				// with a new ad fetched, the bar's next tap shows it too
				game.call("Stubs", "Heyzap.HZIncentivizedAd", "Fetch");
				// yesButtonClick is called on the bar's component directly, not through a click,
				// after a new ad has been fetched.
				game.invoke(game.component("MainMenu/Notifications/EarnCupstLine", "doodleRace.EarnCupsBar"), "yesButtonClick");
				Assert.Contains("[ads] incentivized_result_complete", game.run("wait 1"));
			}
		}

		[Fact]
		public void theLeaderboardButtonShowsTheReportedBests()
		{
			using(Game game = new Game(played(1))) {
				game.run("wait 6", Driver.START, "wait 1");
				string output = crash(game);
				// The scores are taken from what the crash printed, so the leaderboard check needs
				// no fixed number.
				string distance = Regex.Match(output, @"score (\d+) reported to YOUR_DISTANCE_LEADERBOARD_ID").Groups[1].Value;
				string speed = Regex.Match(output, @"score (\d+) reported to YOUR_SPEED_LEADERBOARD_ID").Groups[1].Value;

				output = game.run("wait 3", "click " + FINISH + "LeaderboardButton");
				// Each leaderboard line must show the very score reported for it.
				Assert.Matches(@"\[social\] leaderboard YOUR_DISTANCE_LEADERBOARD_ID: .*" + distance, output);
				Assert.Matches(@"\[social\] leaderboard YOUR_SPEED_LEADERBOARD_ID: .*" + speed, output);
			}
		}

		[Fact]
		public void goingToTheBackgroundSchedulesTheRemindersAndComingBackCancelsThem()
		{
			// Gift index 3 means three gifts taken, past the point where hasGiftReminder turns
			// true in the rule test.
			using(Game game = new Game(played(1, giftIndex: 3))) {
				string output = game.run("wait 6", "console cups 77", "pause");
				// Going to the background schedules four reminders and writes the settings, with
				// the cups set by the console, to PlayerPrefs.txt.
				Assert.Equal(4, Regex.Matches(output, @"\[notifications\] scheduled").Count);
				Assert.Contains("cups=77", File.ReadAllText(Path.Combine(game.dataPath, "PlayerPrefs.txt")));
				Assert.Contains("[notifications] cancelled all (4)", game.run("resume"));
			}
		}
	}
}
namespace Tests
{
	public class MenuRuleTests
	{
		[Fact]
		public void theInfoLineHighlightsTheLastWord()
		{
			using(Game game = new Game()) {
				game.run("wait 6", "click MainMenu/StartMenuBar/ContentLayout/SettingsButton", "wait 1");
				object infoLine = game.component("MainMenu/SettingsPanel/ContentLayout/InfoLine", "doodleRace.InfoLine");
				// Only the last word is wrapped in white: a single word stays plain, and a double
				// space before the last word is kept.
				foreach(var example in new[] { ("Sound is on", "Sound is <color=white>on</color>"), ("Settings", "Settings"), ("a  b", "a  <color=white>b</color>") }) {
					infoLine.GetType().GetProperty("highlightedText").SetValue(infoLine, example.Item1);
					// Setting highlightedText writes the result straight to the label's text
					// field.
					Assert.Equal(example.Item2, Game.field(Game.field(infoLine, "labelText"), "text"));
				}
			}
		}

		[Fact]
		public void theNotificationsChooseTheirBarsByTheGiftTheCupsTheRatingAndTheQuest()
		{
			using(Game game = new Game()) {
				game.run("wait 6");
				object notifications = game.value("doodleRace.DoodleRace", "instance.mainMenu.notifications");
				object settings = game.value("doodleRace.SettingManager", "instance");
				// Names the type of the bar in the given line, or null if that line is empty.
				Func<string, string> line = name => Game.field(notifications, name)?.GetType().Name;

				// a ready gift comes first; before the first gift there is no second line
				game.invoke(notifications, "show", false);
				// A fresh install has its first gift ready, so that bar comes first.
				Assert.Equal("FreeCupsBar", line("_firstLine"));
				Assert.Null(line("_secondLine"));

				// once a gift is taken, a hundred cups bring the lottery
				game.invoke(settings, "getGift");
				// 150 cups, at least the lottery's 100, with a gift already taken.
				settings.GetType().GetField("cups").SetValue(settings, 150);
				game.invoke(notifications, "show", false);
				Assert.Equal("WinVehicleBar", line("_secondLine"));

				// an unrated player of many sessions, far with the newest vehicle, is asked to rate
				settings.GetType().GetField("gameSessionOverall").SetValue(settings, 16);
				game.invoke(settings, "addVehicle", "Buggy");
				settings.GetType().GetField("vehicle").SetValue(settings, "Buggy");
				object social = game.value("doodleRace.SocialDecorator", "instance");
				// 200 is 2 km in the units where 125 is 1.25 km.
				social.GetType().GetField("distance").SetValue(social, 200L);
				game.invoke(notifications, "show", false);
				Assert.Equal("RateUsBar", line("_firstLine"));

				// a reward is the earned ad bar and the lottery
				game.invoke(notifications, "show", true);
				// With a reward, the earned-ad bar takes the first line and the lottery keeps the
				// second, as the cups are still 150.
				Assert.Equal("EarnCupsBar", line("_firstLine"));
				Assert.Equal("WinVehicleBar", line("_secondLine"));

				// brought back with fewer than a hundred cups, the quest's bar comes
				settings.GetType().GetField("cups").SetValue(settings, 10);
				settings.GetType().GetField("quest").SetValue(settings, game.call("DoodleRace", "doodleRace.QuestFactory", "create", "BuggyQuest"));
				// The second line is emptied first, so the assertion sees what restore chooses and
				// not the lottery bar left by show.
				notifications.GetType().GetField("_secondLine", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(notifications, null);
				game.invoke(notifications, "restore");
				Assert.Equal("QuestBar", line("_secondLine"));
			}
		}
	}
}
