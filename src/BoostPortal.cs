using UnityEngine;

namespace doodleRace
{
	/// <summary>
	/// Lets the car pass through the concrete block it meets.
	/// </summary>
	public class BoostPortal : Boost
	{
		protected override AudioSource sound { get { return DoodleRace.instance.soundManager.boostPortal; } }
	}
}
