using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	public class QuestTests
	{
		const string QUEST_TEXT = "MainMenu/Notifications/QuestLine/ContentLayout/Text: ";

		/// <summary>
		/// Drives into a concrete block; with no cups on the account when the finish menu comes,
		/// the quest bar is the only second line the notifications can choose.
		/// </summary>
		static string crashAndFinish(Game game)
		{
			game.drive(90, item => item.name == "ObstacleConcrete", look => look.Contains("player: crash"), avoidConcrete: false);
			// a new record is shown in the share preview before the finish menu comes
			string output = game.run("wait 0.5", "console cups 0", "wait 6.5");
			if(!game.look().Contains("QuestLine") && game.value("doodleRace.SettingManager", "instance.quest") != null) {
				// any panel closing brings the notifications back, chosen again
				game.run("click MainMenu/FinishMenuBar/ContentLayout/SettingsButton", "wait 0.7", "click MainMenu/FinishMenuBar/ContentLayout/SettingsButton", "wait 1");
			}
			return output;
		}

		/// <summary>
		/// Races again from the finish menu until the notifications show the quest bar (when they
		/// show no bar at all, none comes back).
		/// </summary>
		static void raceUntilQuestBar(Game game)
		{
			for(int run = 0; run < 6 && !game.look().Contains("QuestLine"); run++) {
				game.run("click MainMenu/FinishMenuBar/ContentLayout/StartGameButton", "wait 4");
				crashAndFinish(game);
			}
		}

		[Fact]
		public void aQuestIsOfferedShownAdvancedRewardedAndKeptOverARestart()
		{
			// many sessions played and the first free gift taken, as saved by earlier runs
			string dataPath = Game.savedSettings("version=1.0.6", "tutorial=0", "game_sessions=20", "free_gift_index=1",
				"free_gift_collected_time=" + DateTime.Now.ToString());

			using(Game game = new Game(dataPath, seed: 7)) {
				game.run("wait 6", Driver.START, "wait 1");
				string output = string.Empty;
				for(int run = 0; run < 8 && game.value("doodleRace.SettingManager", "instance.quest") == null; run++) {
					if(run > 0) game.run("click MainMenu/FinishMenuBar/ContentLayout/StartGameButton", "wait 4");
					output = crashAndFinish(game);
				}
				Assert.Contains("Quest:FormulaOneQuest:Start", output);
				raceUntilQuestBar(game);
				Assert.Contains(QUEST_TEXT + "Collect 5 cups (0/5)", game.look());
			}

			using(Game game = new Game(dataPath, seed: 8)) {
				Assert.Equal("FormulaOneQuest", game.value("doodleRace.SettingManager", "instance.quest.name"));

				// cups taken in the race count toward the quest
				game.run("wait 6", Driver.START, "wait 1");
				game.drive(150, item => item.name.StartsWith("Bonus"), look => Driver.number(look, @"cups (\d+)") >= 5);
				crashAndFinish(game);
				raceUntilQuestBar(game);
				string look = game.look();
				Assert.Contains(QUEST_TEXT + "Quest complete! Open your reward", look);

				game.run("click MainMenu/Notifications/QuestLine/ContentLayout/YesButton", "wait 2", "item 4", "wait 4");
				Assert.InRange(game.cups(), 10, 30);
				Assert.Null(game.value("doodleRace.SettingManager", "instance.quest"));
			}
		}
	}
}
namespace Tests
{
	public class QuestRuleTests
	{
		static object quest(Game game, string name)
		{
			return game.call("DoodleRace", "doodleRace.QuestFactory", "create", name);
		}

		static object pooled(Game game, string name, string component)
		{
			return game.componentOf(game.call("DoodleRace", "branoren.ObjectPool", "getInstance", name, true), component);
		}

		[Fact]
		public void eachQuestCountsItsOwnKindToItsGoalAndIsSavedAndRestored()
		{
			using(Game game = new Game()) {
				object concretes = quest(game, "WreckerQuest");
				object concrete = pooled(game, "ObstacleConcrete", "doodleRace.ConcreteController");
				object barrier = pooled(game, "ObstacleBarrier", "doodleRace.BarrierController");
				game.invoke(concretes, "trigger", concrete);
				game.invoke(concretes, "trigger", barrier);
				Assert.Equal("Smash 5 concrete blocks (0/5)", game.invoke(concretes, "getDesciption"));

				// a block counts once it has broken
				game.invoke(concrete, "explode");
				game.invoke(concretes, "trigger", concrete);
				Assert.Equal("Smash 5 concrete blocks (1/5)", game.invoke(concretes, "getDesciption"));

				// cups count by the cup's multiplier, up to the goal
				object cups = quest(game, "FormulaOneQuest");
				object cup = pooled(game, "BonusGold", "doodleRace.BonusController");
				cup.GetType().GetProperty("multiplier").SetValue(cup, 3);
				game.invoke(cups, "trigger", cup);
				Assert.False((bool)game.invoke(cups, "isFinished"));
				game.invoke(cups, "trigger", cup);
				Assert.True((bool)game.invoke(cups, "isFinished"));
				Assert.Equal("Quest complete! Open your reward", game.invoke(cups, "getDesciption"));

				string data = (string)game.invoke(concretes, "ToXMLString");
				object restored = game.call("DoodleRace", "doodleRace.QuestFactory", "restore", "WreckerQuest", data);
				Assert.Equal("Smash 5 concrete blocks (1/5)", game.invoke(restored, "getDesciption"));
				Assert.Null(quest(game, "NoSuchVehicleQuest"));
			}
		}

		[Fact]
		public void onlyAPitStopQuestPutsItsObjectInAFreeLane()
		{
			using(Game game = new Game()) {
				System.Collections.Generic.List<int> lanes = new System.Collections.Generic.List<int>() { 6, -2 };
				Assert.Null(game.invoke(quest(game, "FormulaOneQuest"), "getRoadObject", lanes));

				object pitStops = quest(game, "FormulaTwoQuest");
				object pitStop = null;
				for(int i = 0; i < 200 && pitStop == null; i++) pitStop = game.invoke(pitStops, "getRoadObject", lanes);
				Assert.NotNull(pitStop);
				Assert.Equal(new[] { -2 }, lanes);
				Assert.Equal("PitStop", pitStop.GetType().GetProperty("name").GetValue(pitStop));
			}
		}
	}
}
