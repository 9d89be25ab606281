/*
 * Builds a road segment decorated with four pooled environment pieces laid end to end, where the
 * base segment uses a single piece. create does no obstacle placement. It only places the
 * decoration, advances the shared road hue and recolours the surface. changeEnvironment hands any
 * placed pieces back through destroy before taking new ones, and destroy pools all four and resets
 * the array.
 */
using UnityEngine;

namespace doodleRace
{
	public class AvenueElement : RoadElement
	{
		public bool avenueLeft;
		public bool avenueRight;
		
		private GameObject[] _environments = new GameObject[4];
		
		//===============================================================================
		// public
		//===============================================================================
		
		public AvenueElement() { }
		
		// inherited from RoadElement
		public override void create(float progress, float seed)
		{
			EnvironmentSettings environmentSettings = DoodleRace.instance.environment;
			
			changeEnvironment(environmentSettings);
			
			updateColor();
			updateRoadColor();
		}
		
		// inherited from RoadElement
		public override void changeEnvironment(EnvironmentSettings environmentSettings)
		{
			// A filled first slot means pieces are already placed. They go back to the pool before
			// new ones are taken.
			if(_environments[0] != null)
				destroy();
			
			// The first use of a decoration preloads 12 instances, enough for three segments of
			// four pieces.
			if(!branoren.ObjectPool.hasInstance("Environment" + environmentSettings.roadDecoration))
				branoren.ObjectPool.poolInstanceFromResourses("Constructor/Environment" + environmentSettings.roadDecoration, 12);
			
			// The pieces start at z -36 and step 24, giving -36, -12, 12 and 36 in the segment's
			// local space.
			Vector3 localPosition = new Vector3(0, 0, -36);
			
			for(var i = 0; i < _environments.Length; i++)
			{
				GameObject environment = branoren.ObjectPool.getInstance("Environment" + environmentSettings.roadDecoration, true);
				environment.transform.SetParent(transform, false);
				environment.transform.localPosition = localPosition;
				
				_environments[i] = environment;
				
				localPosition.z += 24;
			}
		}
		
		// inherited from RoadElement
		public override void destroy()
		{
			for(var i = 0; i < _environments.Length; i++)
			{
				branoren.ObjectPool.poolInstance(_environments[i]);
			}
			
			_environments = new GameObject[4];
		}
	}
}
