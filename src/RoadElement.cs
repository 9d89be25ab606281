using branoren;

using UnityEngine;
using System.Collections.Generic;

namespace doodleRace
{
	public class RoadElement : MonoBehaviour
	{
		/// <summary>
		/// X positions of the four lanes.
		/// </summary>
		private static readonly int[] lines = { -6, -2, 2, 6 };
		
		/// <summary>
		/// The hue is shared by all elements. Each created segment advances it by 0.5 degrees, so a
		/// full cycle takes 720 segments. The first call moves it from -1 to -0.5.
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
			// Every obstacle takes a lane by removing it from this shuffled copy, so no two
			// obstacles on a segment share a lane.
			List<int> shuffledlanes4 = new List<int>(lines);
			
			// A random comparer gives an inconsistent order, which only roughly shuffles the
			// lanes.
			shuffledlanes4.Sort( delegate(int x, int y) { int sq = Random.Range(-1, 2); return sq; });
			
			ObstacleManager om = DoodleRace.instance.obstacleManager;
			
			om.redistributeProbabilities(progress, seed);
			
			// create concrete road template
			if(progress > 72)
			{
				GameObject concMain = om.createConcrete(1, false);
				
				if(concMain)
				{
					Vector3 p = new Vector3();
					p.z = transform.position.z;
					
					// choose row avoiding overlapping
					if(om.prevObstacleConcreteRow == shuffledlanes4[0])
					{
						om.prevObstacleConcreteRow = shuffledlanes4[1];
						p.x = shuffledlanes4[1];
						shuffledlanes4.RemoveAt(1);
					}
					else
					{
						om.prevObstacleConcreteRow = shuffledlanes4[0];
						p.x = shuffledlanes4[0];
						shuffledlanes4.RemoveAt(0);
					}
					
					concMain.transform.localPosition = p;
				}
				
				PlayerController player = DoodleRace.instance.player;
				
				if(player.speedScore > 55)
				{
					GameObject redctM = om.createReduction();
					if(redctM)
					{
						om.hasObstacleReduction = true;
						Vector3 v3 = new Vector3();
						// Assumes a lane is left. At most two have been taken so far, so at least
						// two remain.
						v3.x = shuffledlanes4[0];
						v3.z = transform.position.z;
						redctM.transform.localPosition = v3;
						shuffledlanes4.RemoveAt(0);
					}
					else om.hasObstacleReduction = false;
				}
				
				GameObject oilPuddleGO = om.createOilPuddle();
				if(oilPuddleGO)
				{
					om.hasOilPuddle = true;
					Vector3 v3 = new Vector3();
					v3.x = shuffledlanes4[0];
					v3.z = transform.position.z;
					
					GameObject barrierGO = om.createBarrier();
					// The barrier sits 10 units ahead of the puddle in the same lane and takes no
					// lane of its own.
					barrierGO.transform.localPosition = v3 + new Vector3(0, 0, 10);
					
					oilPuddleGO.transform.localPosition = v3;
					shuffledlanes4.RemoveAt(0);
				}
				else om.hasOilPuddle = false;
				
				GameObject bonusGO = om.createBonus();
				if(bonusGO)
				{
					Vector3 v3 = new Vector3();
					// If concrete, reduction and oil puddle all took lanes, only one lane is left
					// here.
					v3.x = shuffledlanes4[0];
					v3.z = transform.position.z;
					
					bonusGO.transform.localPosition = v3;
					shuffledlanes4.RemoveAt(0);
				}
				
				// The Count check is needed because the bonus may have used the last lane.
				if(player.booster != null && shuffledlanes4.Count > 0)
				{
					GameObject boostGO = om.createBoost(player.booster.boostName);
					if(boostGO)
					{
						boostGO.transform.localPosition = new Vector3(shuffledlanes4[0], 0, transform.position.z);
						shuffledlanes4.RemoveAt(0);
					}
				}
				
				if(shuffledlanes4.Count > 0)
				{
					GameObject powerUpGO = om.createPowerUp();
					if(powerUpGO)
					{
						powerUpGO.transform.localPosition = new Vector3(shuffledlanes4[0], 0, transform.position.z);
						shuffledlanes4.RemoveAt(0);
					}
				}
				
				// the quest places its object in a free lane, taken off the list
				GameObject questGO = om.createQuestObject(shuffledlanes4);
				if(questGO)
				{
					questGO.transform.localPosition += new Vector3(0, 0, transform.position.z);
				}
				
				// choose forbidden lanes
				if(concMain)
				{
					int[] forbidden;
					
					Vector3 v3 = concMain.transform.localPosition;
					// Concrete on an edge lane blocks the opposite edge too, if that lane is still
					// free, so a full wall can form. This uses the shuffled list's index, not the
					// lane value.
					if(v3.x == lines[0]) forbidden = new[]{ lines[3] };
					else if(v3.x == lines[3]) forbidden = new[]{ lines[0] };
					else forbidden = new int[0];
					
					int i = -1;
					for(var t = 0; t < forbidden.Length; t++)
					{
						i = shuffledlanes4.IndexOf(forbidden[t]);
						if(i != -1) break;
					}
					
					if(i != -1)
					{
						GameObject concExt = om.createConcrete(0.5f, false);
						
						if(concExt)
						{
							v3 = new Vector3();
							v3.x = shuffledlanes4[i];
							v3.z = transform.position.z;
							concExt.transform.localPosition = v3;
						}
					}
				}
			}
			
			// create utility pole
			if(!(this is RoadMarkedElement))
			{
				// About one segment in ten gets a utility pole on the left side. Marked elements
				// never do.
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
			
			RoadElement.updateColor();
			updateRoadColor();
		}
		
		public virtual void updateRoadColor()
		{
			Color color = branoren.ColorUtils.HSVtoRGB(_color, 0.5f, 0.75f);
			
			_roadSurfaceRenderer.material.color = color;
		}
		
		public virtual void changeEnvironment(EnvironmentSettings environmentSettings)
		{
			if(_environment != null)
				destroy();
			
			// A pool of 5 is created lazily the first time a decoration type is needed.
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
			
			// Unlike pedestrian and pole, the environment is returned with no null check.
			branoren.ObjectPool.poolInstance(_environment);
			_environment = null;
		}
		
		public virtual void Awake()
		{
			_roadSurfaceRenderer = transform.FindChild("RoadSurface").GetComponent<Renderer>();
		}
	}
}
