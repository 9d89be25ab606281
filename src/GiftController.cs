using UnityEngine;
using UnityEngine.UI;

namespace doodleRace
{
	/// <summary>
	/// The cups gift that comes out of a gift box, with its amount on a label.
	/// </summary>
	public class GiftController : MonoBehaviour
	{
		private int _amount;
		
		public int amount
		{
			get { return _amount; }
			set
			{
				_amount = value;
				
				Text text = transform.FindChild("Canvas").FindChild("Text").GetComponent<Text>();
				text.text = branoren.NumberFormatter.format(value);
			}
		}
	}
}
