/*
 * An event type with a game-over name, created without payload data.
 */
using branoren;

namespace doodleRace
{
	public class GameEvent : CustomEvent
	{
		public const string GAME_OVER = "gameOver";

		
		public GameEvent(string type) : base(type, null)
		{
		}
	}
}
