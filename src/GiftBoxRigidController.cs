using UnityEngine;
using System.Collections.Generic;

namespace doodleRace
{
	/// <summary>
	/// The burst of a gift box: its pieces fly apart, then the box goes back to the pool.
	/// </summary>
	public class GiftBoxRigidController : MonoBehaviour
	{
		[Tooltip("Seconds the pieces fly before the box goes back to the pool.")]
		public float durationLife = 2;
		
		private List<ParticleData> _particleDataList;
		
		// -1 while idle, else the seconds since the burst
		private float _counter = -1;
		
		public void explode()
		{
			if(_particleDataList == null)
			{
				_particleDataList = new List<ParticleData>();
				
				foreach(Transform child in transform)
				{
					_particleDataList.Add(new ParticleData(child, true));
				}
			}
			
			// Each piece is pushed out from the box's centre, with a little spin.
			for(int i = 0; i < _particleDataList.Count; i++)
			{
				ParticleData particleData = _particleDataList[i];
				particleData.reset();
				
				Vector3 direction = (particleData.localPosition + Vector3.up * 0.5f).normalized;
				particleData.rigidbody.AddForce(direction * Random.Range(2.0f, 4.0f), ForceMode.Impulse);
				particleData.rigidbody.AddTorque(Random.insideUnitSphere, ForceMode.Impulse);
			}
			
			_counter = 0;
		}
		
		public void Update()
		{
			if(_counter < 0) return;
			
			_counter += Time.deltaTime;
			
			if(_counter > durationLife)
			{
				_counter = -1;
				branoren.ObjectPool.poolInstance(gameObject);
			}
		}
	}
}
