/*
 * Plays the market through the host's commands and checks its rules by reflection. MarketTests
 * start a fresh Game each and take the free gift after a race that Driver steers into concrete.
 * MarketRuleTests call the market's and the settings' methods directly, without playing. skuOf is
 * also used by the service tests to buy a vehicle through the store.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	public class MarketTests
	{
		const string MARKET = "click MainMenu/StartMenuBar/ContentLayout/MarketButton";
		const string BUY = "click MainMenu/MarketPanel/ContentLayout/DescriptionLine/ButtonLabel/Buttons/BuyButton";
		const string START = "click MainMenu/MarketPanel/ContentLayout/DescriptionLine/ButtonLabel/Buttons/StartButton";

		/// <summary>
		/// The store's product id of a vehicle, as the game asks the store for it.
		/// </summary>
		public static string skuOf(Game game, string vehicle)
		{
			string[] identifiers = (string[])game.invoke(game.value("doodleRace.DoodleRace", "instance.market"), "getInAppStoreIdentifiers");
			// First throws if no identifier ends in the vehicle's name; the match is lowercased
			// before it goes to the store's grantPurchase.
			return identifiers.First(identifier => identifier.EndsWith("." + vehicle)).ToLower();
		}

		/// <summary>
		/// A race, then the free gift of the finish menu: one box picked, its cups credited.
		/// </summary>
		static int takeFreeGift(Game game)
		{
			game.startRace();
			// Steering for concrete without avoiding it ends the race in a crash, which the done
			// check catches to stop driving.
			game.drive(60, item => item.name == "ObstacleConcrete", look => look.Contains("player: crash"), avoidConcrete: false);
			game.run("wait 4", "click MainMenu/Notifications/FreeCupsLine/ContentLayout/StateReady/YesButton", "wait 2");
			int cups = (int)game.cups();
			// Picks box 4 of the gift; the cups read before and after give the amount credited.
			game.run("item 4", "wait 4");
			return (int)game.cups() - cups;
		}

		[Fact]
		public void theFreeGiftCreditsCupsAndTheNextOneWaitsThreeMinutes()
		{
			using(Game game = new Game(seed: 5)) {
				int amount = takeFreeGift(game);
				// The first gift falls in the first tier's range, the same 100 to 130 that
				// freeGiftsGrowRarerAndSmallerTierByTier expects for tier 0.
				Assert.InRange(amount, 100, 130);
				Assert.Contains("MainMenu/MarketPanel/ContentLayout/DescriptionLine/ButtonLabel/Text: " + amount, game.look());

				// once the box has opened, a tap on the market closes it; the bar counts down to the
				// next gift
				string look = game.run("wait 1", "click MainMenu/MarketPanel/ContentLayout/PanelButton", "wait 2", "look");
				Assert.DoesNotContain("MarketPanel", look);
				// The first tier's next gift is 180 s away, 00:03:00; a few seconds later the bar
				// shows 00:02, or 00:03 at the boundary.
				Assert.Matches(@"FreeCupsLine/ContentLayout/StateDelay/AmountText: 00:0[23]:\d\d", look);
				Assert.Contains("item 0: FormulaOne (selected)", game.run("click MainMenu/FinishMenuBar/ContentLayout/MarketButton", "wait 2", "look"));
			}
		}

		[Fact]
		public void theLotteryTakesHundredCupsAndPresentsTheWonVehicle()
		{
			using(Game game = new Game(seed: 5)) {
				// A fresh install has 0 cups, so the gift's 100 to 130 cups are what pay for the
				// 100-cup lottery below.
				takeFreeGift(game);
				game.run("touch 960 100", "wait 0.1", "release", "wait 2");
				int cups = (int)game.cups();

				string look = game.run("click MainMenu/Notifications/WinVehicleLine/ContentLayout/StateReady/YesButton", "wait 2", "look");
				Assert.Equal(8, Regex.Matches(look, "item \\d: gift box").Count);

				look = game.run("item 3", "wait 5", "look");
				Assert.Equal(cups - 100, (int)game.cups());
				Assert.Contains("Your prize is:", look);
				string won = (string)game.value("doodleRace.SettingManager", "instance.lastAddedVehicle");
				// FormulaOne is already owned and never in the draw, so the prize is a second
				// vehicle and the count becomes 2.
				Assert.NotEqual("FormulaOne", won);
				Assert.Equal(2, game.value("doodleRace.SettingManager", "instance.vehicleCount"));

				// The prize is also kept as the first screenshot, of type Vehicle, naming the won
				// vehicle.
				object screenshot = game.invoke(game.value("doodleRace.DoodleRace", "instance.paparazzo"), "getScreenshotByIndex", 0);
				Assert.Equal("Vehicle", screenshot.GetType().GetField("type").GetValue(screenshot).ToString());
				Assert.Equal(won, screenshot.GetType().GetField("vehicleName").GetValue(screenshot));
				object accentuator = game.component("MainMenu/FinishMenuBar/ContentLayout/ShareAndroidButton", "doodleRace.ElementAccentuator");
				Assert.Equal(2.5f, accentuator.GetType().GetField("delay").GetValue(accentuator));
			}
		}

		[Fact]
		public void theShowRoomSellsThroughTheStoreAndStartsTheRaceWithTheChosenVehicle()
		{
			using(Game game = new Game()) {
				string look = game.run("wait 6", MARKET, "wait 2", "look");
				Assert.Contains("item 0: FormulaOne (selected)", look);
				Assert.Contains("MainMenu/MarketPanel/ContentLayout/InfoLine/Text: Formula One", look);

				// a vehicle not owned shows its price; the store answers unpaid
				look = game.run("item 16", "wait 1", "look");
				Assert.Contains("item 16: Yacht (locked) (selected)", look);
				Assert.Contains("DescriptionLine/ButtonLabel/Text: $0.99", look);
				// Until the store has been granted this product, the purchase fails and the Yacht
				// stays locked.
				Assert.Contains("[store] purchase failed", game.run(BUY, "wait 1"));
				Assert.Contains("item 16: Yacht (locked)", game.look());

				// once the store has it paid, the purchase adds the vehicle
				game.call("Stubs", "Prime31.GoogleIAB", "grantPurchase", skuOf(game, "Yacht"));
				look = game.run("wait 1", BUY, "wait 2", "look");
				Assert.Contains("item 16: Yacht (selected)", look);
				Assert.Contains("DescriptionLine/ButtonLabel/Text: Yacht", look);

				// start puts the vehicle on the car, brings its world, and the race begins
				look = game.run(START, "wait 2", "look");
				Assert.Contains("player: indefinite, speed", look);
				// Choosing the Yacht also brings its Ocean world, whose road decoration is Palm.
				Assert.Contains("vehicle Yacht in Ocean", look);
				Assert.Equal("Palm", game.value("doodleRace.DoodleRace", "instance.environment.roadDecoration"));
			}
		}
	}
}
namespace Tests
{
	public class MarketRuleTests
	{
		[Fact]
		public void theLotteryDrawIsWeightedByRarityAndPrefersVehiclesNotOwned()
		{
			using(Game game = new Game()) {
				object market = game.value("doodleRace.DoodleRace", "instance.market");
				// the draw is shuffled anew for each lottery; no shuffle may fail
				for(int i = 0; i < 2000; i++) game.invoke(market, "randomizeVehicles");
				// _vehicleNameList is the market's live list, so it also shows what the later
				// draws do to it.
				List<string> draw = (List<string>)market.GetType().GetField("_vehicleNameList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(market);
				Assert.DoesNotContain("FormulaOne", draw);
				// Entries repeat by rarity, 10 for Buggy against 7 for Yacht, and there are none
				// for FormulaOne.
				Assert.Equal(10, draw.Count(name => name == "Buggy"));
				Assert.Equal(7, draw.Count(name => name == "Yacht"));

				object settings = game.value("doodleRace.SettingManager", "instance");
				string first = draw[0];
				game.invoke(settings, "addVehicle", first);
				Assert.NotEqual(first, game.invoke(market, "getRandomVehicle", true));

				// without the preference each draw uses up the head of the list
				string second = draw[1];
				Assert.Equal(second, game.invoke(market, "getRandomVehicle", false));
				Assert.Equal(second, draw[0]);
			}
		}

		[Fact]
		public void freeGiftsGrowRarerAndSmallerTierByTier()
		{
			using(Game game = new Game()) {
				object settings = game.value("doodleRace.SettingManager", "instance");
				// Before any gift has been taken, the next one is ready at once.
				Assert.Equal(0, game.invoke(settings, "getGiftDelaySec"));

				// Delays in seconds, from 180 s (3 min) up to 21600 s (6 h); the last tier
				// repeats, so a seventh gift matches the sixth.
				int[] delays = { 180, 360, 1800, 3600, 10800, 21600, 21600 };
				int[,] ranges = { { 100, 130 }, { 80, 110 }, { 55, 95 }, { 45, 85 }, { 35, 75 }, { 25, 65 }, { 25, 65 } };
				for(int tier = 0; tier < delays.Length; tier++) {
					int amount = (int)game.invoke(settings, "getGift");
					Assert.InRange(amount, ranges[tier, 0], ranges[tier, 1]);
					// Every amount is a multiple of 5, for example 100, 105 up to 130 in tier 0.
					Assert.Equal(0, amount % 5);
					Assert.Equal(delays[tier], game.invoke(settings, "getGiftDelaySec"));
					// Reminders start with the third gift, tier 2.
					Assert.Equal(tier >= 2, game.invoke(settings, "hasGiftReminder"));
				}
			}
		}
	}
}
