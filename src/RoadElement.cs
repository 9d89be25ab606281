/*
 * Base road segment that populates itself when created. create shuffles the four lane x positions.
 * Past progress 72 it places main concrete, a speed reduction, an oil puddle with a barrier, a
 * bonus, a boost, a power-up and a quest object, and each one placed takes its lane off the list.
 * It then may add a utility pole, takes decoration from the pool and advances the road hue. A
 * static hue shared by every segment drives updateRoadColor. destroy returns the pole, pedestrian
 * and decoration to the pool.
 */
using branoren;

using UnityEngine;
using System.Collections.Generic;

namespace doodleRace
{
	public class RoadElement : MonoBehaviour
	{
		/// <summary>
		/// Lane x positions, 4 units apart, symmetric about the road centre.
		/// </summary>
		private static readonly int[] lanes = { -6, -2, 2, 6 };
		
		/// <summary>
		/// Starts at -1, so the first updateColor gives -0.5. Each later call adds 0.5, and the hue
		/// resets to 0 on reaching 360, after 720 steps.
		/// </summary>
		private static float _color = -1;
		public static float color { get { return _color; } set { _color = value; } }
		protected static void updateColor() { _color += 0.5f; if(_color >= 360) _color = 0; }
		
		public float length = 24;
		
		private Renderer _roadSurfaceRenderer;
		
		protected GameObject _environment;
		protected GameObject _pedestrian;
		protected GameObject _utilityPole;
		
		//===============================================================================
		// public
		//===============================================================================
		
		public RoadElement() { }
		
		public virtual void create(float progress, float seed)
		{
			List<int> shuffledLanes = new List<int>(lanes);
			
			// The comparer returns a random -1, 0 or 1 (integer Range excludes 2), giving a random
			// lane order.
			shuffledLanes.Sort( delegate(int x, int y) { return Random.Range(-1, 2); });
			
			ObstacleManager obstacleManager = DoodleRace.instance.obstacleManager;
			
			// Runs before any create call, so this segment's spawn odds reflect its progress and
			// seed.
			obstacleManager.redistributeProbabilities(progress, seed);
			
			// create concrete road template
			if(progress > 72)
			{
				// Obstacles appear only once progress exceeds 72. Below that the segment gets only
				// the possible pole, the decoration and the colour.
				GameObject mainConcrete = obstacleManager.createConcrete(1, false);
				
				if(mainConcrete)
				{
					Vector3 position = new Vector3();
					position.z = transform.position.z;
					
					// choose row avoiding overlapping
					if(obstacleManager.prevObstacleConcreteRow == shuffledLanes[0])
					{
						// If the first lane repeats the last concrete lane, the second is used.
						// With a previous lane of 2 and lanes [2, -6, ...], the concrete goes to
						// -6.
						obstacleManager.prevObstacleConcreteRow = shuffledLanes[1];
						position.x = shuffledLanes[1];
						shuffledLanes.RemoveAt(1);
					}
					else
					{
						obstacleManager.prevObstacleConcreteRow = shuffledLanes[0];
						position.x = shuffledLanes[0];
						shuffledLanes.RemoveAt(0);
					}
					
					mainConcrete.transform.localPosition = position;
				}
				
				PlayerController player = DoodleRace.instance.player;
				
				// A reduction is tried only above a speedScore of 55. The flag records whether one
				// was placed and is left untouched otherwise.
				if(player.speedScore > 55)
				{
					GameObject reduction = obstacleManager.createReduction();
					if(reduction)
					{
						obstacleManager.hasObstacleReduction = true;
						Vector3 position = new Vector3();
						position.x = shuffledLanes[0];
						position.z = transform.position.z;
						reduction.transform.localPosition = position;
						shuffledLanes.RemoveAt(0);
					}
					else obstacleManager.hasObstacleReduction = false;
				}
				
				GameObject oilPuddleGO = obstacleManager.createOilPuddle();
				if(oilPuddleGO)
				{
					obstacleManager.hasOilPuddle = true;
					Vector3 position = new Vector3();
					position.x = shuffledLanes[0];
					position.z = transform.position.z;
					
					GameObject barrierGO = obstacleManager.createBarrier();
					// The barrier stands 10 units further along z in the same lane as the puddle.
					barrierGO.transform.localPosition = position + new Vector3(0, 0, 10);
					
					oilPuddleGO.transform.localPosition = position;
					shuffledLanes.RemoveAt(0);
				}
				else obstacleManager.hasOilPuddle = false;
				
				GameObject bonusGO = obstacleManager.createBonus();
				if(bonusGO)
				{
					Vector3 position = new Vector3();
					position.x = shuffledLanes[0];
					position.z = transform.position.z;
					
					bonusGO.transform.localPosition = position;
					shuffledLanes.RemoveAt(0);
				}
				
				// A boost needs an active booster and a free lane, and the booster's boostName
				// selects which boost is created.
				if(player.booster != null && shuffledLanes.Count > 0)
				{
					GameObject boostGO = obstacleManager.createBoost(player.booster.boostName);
					if(boostGO)
					{
						boostGO.transform.localPosition = new Vector3(shuffledLanes[0], 0, transform.position.z);
						shuffledLanes.RemoveAt(0);
					}
				}
				
				if(shuffledLanes.Count > 0)
				{
					GameObject powerUpGO = obstacleManager.createPowerUp();
					if(powerUpGO)
					{
						powerUpGO.transform.localPosition = new Vector3(shuffledLanes[0], 0, transform.position.z);
						shuffledLanes.RemoveAt(0);
					}
				}
				
				// the quest places its object in a free lane, taken off the list
				GameObject questGO = obstacleManager.createQuestObject(shuffledLanes);
				if(questGO)
				{
					// Keeps the x the quest chose and adds only this segment's z.
					questGO.transform.localPosition += new Vector3(0, 0, transform.position.z);
				}
				
				// choose forbidden lanes
				if(mainConcrete)
				{
					int[] forbidden;
					
					Vector3 position = mainConcrete.transform.localPosition;
					// Main concrete on an outer lane names the opposite outer lane: -6 gives 6 and
					// 6 gives -6. Inner lanes name none.
					if(position.x == lanes[0]) forbidden = new[]{ lanes[3] };
					else if(position.x == lanes[3]) forbidden = new[]{ lanes[0] };
					else forbidden = new int[0];
					
					// i stays -1 if that lane is already taken or no lane was named. Otherwise an
					// extra concrete, requested with 0.5 instead of 1, goes there.
					int i = -1;
					for(var t = 0; t < forbidden.Length; t++)
					{
						i = shuffledLanes.IndexOf(forbidden[t]);
						if(i != -1) break;
					}
					
					if(i != -1)
					{
						GameObject extraConcrete = obstacleManager.createConcrete(0.5f, false);
						
						if(extraConcrete)
						{
							position = new Vector3();
							position.x = shuffledLanes[i];
							position.z = transform.position.z;
							extraConcrete.transform.localPosition = position;
						}
					}
				}
			}
			
			// create utility pole
			if(!(this is RoadMarkedElement))
			{
				if(Random.value < 0.10f)
				{
					_utilityPole = ObjectPool.getInstance("UtilityPole", true);
					_utilityPole.transform.SetParent(transform, false);
					
					Vector3 localPosition = new Vector3();
					localPosition.x = -8.5f;
					
					_utilityPole.transform.localPosition = localPosition;
				}
			}
			
			EnvironmentSettings environmentSettings = DoodleRace.instance.environment;
			
			changeEnvironment(environmentSettings);
			
			// The hue advances once per segment, so each new surface is shifted 0.5 from the
			// previous one.
			RoadElement.updateColor();
			updateRoadColor();
		}
		
		public virtual void updateRoadColor()
		{
			// Saturation 0.5 and value 0.75 are fixed, so only the hue differs between segments.
			// Renderer.material gives each segment its own material instance.
			Color color = branoren.ColorUtils.HSVtoRGB(_color, 0.5f, 0.75f);
			
			_roadSurfaceRenderer.material.color = color;
		}
		
		public virtual void changeEnvironment(EnvironmentSettings environmentSettings)
		{
			// destroy also pools the pole and pedestrian, so changing the environment removes
			// those too.
			if(_environment != null)
				destroy();
			
			// The first use of a decoration preloads 5 instances.
			if(!ObjectPool.hasInstance("Environment" + environmentSettings.roadDecoration))
				ObjectPool.poolInstanceFromResourses("Constructor/Environment" + environmentSettings.roadDecoration, 5);
			
			_environment = ObjectPool.getInstance("Environment" + environmentSettings.roadDecoration, true);
			_environment.transform.SetParent(transform, false);
			_environment.transform.localPosition = Vector3.zero;
		}
		
		public virtual void updateLocale() { }
		
		public virtual void destroy()
		{
			if(_pedestrian != null)
				ObjectPool.poolInstance(_pedestrian);
			
			if(_utilityPole != null)
				ObjectPool.poolInstance(_utilityPole);
			
			_pedestrian = null;
			_utilityPole = null;
			
			branoren.ObjectPool.poolInstance(_environment);
			_environment = null;
		}
		
		public virtual void Awake()
		{
			// The cached surface renderer is needed by updateRoadColor, so Awake must run before
			// create.
			_roadSurfaceRenderer = transform.FindChild("RoadSurface").GetComponent<Renderer>();
		}
	}
}
