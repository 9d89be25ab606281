using UnityEngine;

namespace doodleRace
{
	/// <summary>
	/// A gift box of the market; grey while it cannot be picked.
	/// </summary>
	public class GiftBoxController : MonoBehaviour
	{
		private float _saturation = 1;
		
		/// <summary>
		/// 0 shows the box grey, 1 in full colour, as VehicleBase.saturation does.
		/// </summary>
		public float saturation
		{
			get { return _saturation; }
			set
			{
				_saturation = value;
				
				foreach(Renderer renderer in GetComponentsInChildren<Renderer>(true))
				{
					renderer.material.SetFloat("_Saturation", value);
				}
			}
		}
	}
}
