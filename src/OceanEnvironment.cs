namespace doodleRace
{
	public class OceanEnvironment : Environment
	{
	}
}
