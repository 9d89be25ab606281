/*
 * Road segment with no obstacles and no decoration. create only advances the shared road hue and
 * recolours the surface. changeEnvironment and destroy are empty, so nothing is taken from or
 * returned to the pool.
 */
using UnityEngine;

namespace doodleRace
{
	public class CrossElement : RoadElement
	{
		
		//===============================================================================
		// public
		//===============================================================================
		
		public CrossElement() { }
		
		// inherited from RoadElement
		public override void create(float progress, float seed)
		{
			EnvironmentSettings environmentSettings = DoodleRace.instance.environment;
			
			// The override is empty, so this call places nothing.
			changeEnvironment(environmentSettings);
			
			updateColor();
			updateRoadColor();
		}
		
		// inherited from RoadElement
		public override void changeEnvironment(EnvironmentSettings environmentSettings) { }
		
		// inherited from RoadElement
		public override void destroy() { }
	}
}
