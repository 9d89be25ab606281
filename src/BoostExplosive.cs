using UnityEngine;

namespace doodleRace
{
	/// <summary>
	/// Blows up every concrete block on the road.
	/// </summary>
	public class BoostExplosive : Boost
	{
		protected override AudioSource sound { get { return DoodleRace.instance.soundManager.boostExplosive; } }
		
		public override void activate(PlayerController player)
		{
			base.activate(player);
			
			DoodleRace.instance.obstacleManager.explodeConcretes();
		}
	}
}
