/*
 * Starts the game on a fresh data folder and then a second Game on that same folder, checking the
 * launch fade and the menu, and that cups set by the console survive the restart.
 */
using Xunit;

namespace Tests
{
	public class LaunchTests
	{
		[Fact]
		public void launchShowsTheMenuAndARestartFindsTheSavedSettings()
		{
			string dataPath;
			using(Game game = new Game()) {
				dataPath = game.dataPath;
				Assert.Contains("fade: black", game.look());

				string look = game.run("wait 6", "look");
				Assert.DoesNotContain("fade:", look);
				Assert.Contains("open: MainMenu/TitlePanel, MainMenu/StartMenuBar", look);
				Assert.Contains("DoodleRace/Items/RoadElement_start/Canvas/Text: Start", look);
				Assert.Contains("MainMenu/InstrumentPanel/Cups/Text: 0", look);

				game.run("console cups 250");
			}

			using(Game game = new Game(dataPath)) {
				Assert.Contains("cups 250", game.run("wait 6", "look"));
				Assert.Contains("MainMenu/InstrumentPanel/Cups/Text: 250", game.look());
			}
		}
	}
}
