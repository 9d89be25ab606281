/*
 * An Environment subclass with no members of its own, so it behaves exactly like the base.
 */
namespace doodleRace
{
	public class NightEnvironment : Environment
	{
	}
}
