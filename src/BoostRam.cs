using UnityEngine;

namespace doodleRace
{
	/// <summary>
	/// Breaks the concrete block it meets.
	/// </summary>
	public class BoostRam : Boost
	{
		protected override AudioSource sound { get { return DoodleRace.instance.soundManager.boostRam; } }
	}
}
