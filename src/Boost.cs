using UnityEngine;

namespace doodleRace
{
	/// <summary>
	/// A vehicle's booster. A pickup of its kind charges it; a concrete block met while charged
	/// uses it. Its class name is the pickup's, the sensor icon's and the sound's name.
	/// </summary>
	public abstract class Boost : MonoBehaviour
	{
		public bool isCharged { get; set; }
		
		public string boostName { get { return GetType().Name; } }
		
		protected abstract AudioSource sound { get; }
		
		public virtual void activate(PlayerController player)
		{
			sound.Play();
			DoodleRace.instance.unchargeBooster();
		}
	}
}
