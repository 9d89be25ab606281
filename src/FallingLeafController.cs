/*
 * Moves the object in a horizontal circle of radius 0.8 around its starting local position. At 0.5
 * radians per second, one loop takes about 12.6 seconds.
 */
using UnityEngine;

namespace doodleRace
{
	public class FallingLeafController : MonoBehaviour
	{
		Vector3 _localPosition;


		public void Start()
		{
			_localPosition = transform.localPosition;
		}


		public void Update()
		{
			Vector3 offset = new Vector3();
            // Sine on x and cosine on z of the same phase trace a circle rather than a line.
            offset.x = 0.8f * Mathf.Sin(Time.timeSinceLevelLoad * 0.5f);
            offset.z = 0.8f * Mathf.Cos(Time.timeSinceLevelLoad * 0.5f);

			transform.localPosition = _localPosition + offset;
		}
	}
}
