/*
 * Spawns obstacles and pickups as pooled children of this transform. Each spawn rolls against a
 * probability recomputed from road distance, unless the inspector overrides it. Flags cap bonuses,
 * boosts and power-ups at one at a time, and make a second water barrel or oil puddle much rarer.
 * Bonuses follow a fixed multiplier sequence; its last step is platinum and restarts the sequence.
 * Start returns any authored children to the pool.
 */
using branoren;
using UnityEngine;
using System.Collections.Generic;

namespace doodleRace
{
	public class ObstacleManager : MonoBehaviour
	{
		/// <summary>
		/// Multipliers handed out in order by createBonus; _bonusMultiplierIndex points at the last
		/// one issued and is -1 before the first.
		/// </summary>
		readonly int[] _bonusMultipliers = { 1, 2, 3, 4, 5, 6 };
		int _bonusMultiplierIndex = -1;


		/// <summary>
		/// When true, createReduction cuts its chance to 15 % of reductionProbability.
		/// </summary>
		[HideInInspector]
		public bool hasObstacleReduction;
		/// <summary>
		/// When true, createOilPuddle cuts its chance to 15 % of oilPuddleProbability.
		/// </summary>
		[HideInInspector]
		public bool hasOilPuddle;
		/// <summary>
		/// Set by createBonus; while true, no further bonus spawns.
		/// </summary>
		[HideInInspector]
		public bool hasBonus;


		[Tooltip("Если флаг установлен, можно установить специальные вероятности появления тех или иных объектов.")]
		public bool overrideProbabilities;
		[Tooltip("Вероятность появления бонуса [0 - 1].")]
		public float bonusProbability;
		[Tooltip("Вероятность появления улучшения [0 - 1].")]
		public float boostProbability;
		[Tooltip("Вероятность появления улучшения [0 - 1].")]
		public float powerUpProbability;
		[Tooltip("Вероятность появления бетонного куба [0 - 1].")]
		public float concreteProbability;
		[Tooltip("Вероятность появления бочек с водой [0 - 1].")]
		public float reductionProbability;
		[Tooltip("Вероятность появления масляных луж [0 - 1].")]
		public float oilPuddleProbability;


		[HideInInspector]
		public int prevObstacleConcreteRow = -1;


		/// <summary>
		/// Indexes the table at the current sequence position, so it is meaningful only while that
		/// position is 0 to 5.
		/// </summary>
		public int bonusMultiplier { get { return _bonusMultipliers[_bonusMultiplierIndex]; } }
		

		public virtual void Start ()
		{
			// The loop always takes child 0, so it ends only as pooling removes each child from
			// this transform.
			while (transform.childCount > 0)
			{
				Transform child = transform.GetChild(0);
				ObjectPool.poolInstance(child.gameObject);
			}
		}


		public void resetBonusSequence()
		{
			_bonusMultiplierIndex = -1;
		}


		public void explodeConcretes()
		{
			ConcreteController[] concreteControllers = transform.GetComponentsInChildren<ConcreteController>();

			foreach (ConcreteController concreteController in concreteControllers)
			{
				concreteController.explodeSelf(1.0f);
			}
		}
			

		public virtual void redistributeProbabilities(float x, float seed)
		{
			if (overrideProbabilities)
			{
				return;
			}
			
			// At x = 3600, concrete is 3600 / 36000 + 0.4 = 0.5. Reduction swings over 0.49–0.59,
			// oil puddles over 0.05–0.13 and bonuses over 0.05–0.17, all periodic in x.
			concreteProbability = Mathf.Clamp(x / 36000.0f + 0.4f, 0.15f, 1.0f);
			reductionProbability = Mathf.Cos(x / 320.0f) * 0.05f + 0.54f;
			oilPuddleProbability = Mathf.Abs(Mathf.Sin(x / 320.0f)) * 0.08f + 0.05f;
			bonusProbability = Mathf.Abs(Mathf.Sin(x / 160.0f)) * 0.12f + 0.05f;

			boostProbability = 0.065f;
			powerUpProbability = 0.05f;
			
			// The seed is applied after clamping, so concrete can exceed 1.0 while the reduction
			// chance drops by the same amount.
			concreteProbability += seed;
			reductionProbability -= seed;
			oilPuddleProbability += seed;
		}
		
		
		public GameObject createBonus()
		{
			if (hasBonus)
			{
				return null;
			}

			// Each successful roll advances the sequence before the prefab is chosen.
			if (Random.value < bonusProbability)
			{
				_bonusMultiplierIndex++;
				
				GameObject instance;
				
				// Indices 0–4 give gold with multipliers 1–5, and index 5 gives platinum with 6;
				// the second check below then restarts the sequence at -1.
				if (_bonusMultiplierIndex == _bonusMultipliers.Length - 1)
				{
					instance = ObjectPool.getInstance("BonusPlatinum", true);
				}
				else
				{
					instance = ObjectPool.getInstance("BonusGold", true);
				}
				
				instance.transform.SetParent(transform, false);
				BonusController bonusController = instance.GetComponent<BonusController>();
				bonusController.multiplier = _bonusMultipliers[_bonusMultiplierIndex];
				
				if (_bonusMultiplierIndex == _bonusMultipliers.Length - 1)
				{
					_bonusMultiplierIndex = -1;
				}

				hasBonus = true;
				
				return instance;
			}
			
			return null;
		}


		public GameObject createBoost(string name)
		{
			// The flag is static, so one boost on the road blocks boosts from every manager until
			// it is cleared.
			if (BoostController.hasOnRoad)
			{
				return null;
			}

			if (Random.value < boostProbability)
			{
				GameObject instance = ObjectPool.getInstance(name, true);
				instance.transform.SetParent(transform, false);

				BoostController.hasOnRoad = true;
					
				return instance;
			}

			return null;
		}
		
		
		public GameObject createPowerUp()
		{
			if (PowerUpController.hasOnRoad)
			{
				return null;
			}
			
			if (Random.value < powerUpProbability)
			{
				GameObject instance = ObjectPool.getInstance("PowerUp", true);
				instance.transform.SetParent(transform, false);

				PowerUpController.hasOnRoad = true;

				return instance;
			}
			
			return null;
		}


		public GameObject createBarrier()
		{
			GameObject instance = ObjectPool.getInstance("ObstacleBarrier", true);
			instance.transform.SetParent(transform, false);
			
			return instance;
		}
		
		
		public GameObject createConcrete(float multiplier, bool isMandatory = false)
		{
			// isMandatory skips the roll; otherwise multiplier scales the chance, so 0.5 × 2 = 1.0
			// makes a spawn certain.
			if (isMandatory || Random.value < concreteProbability * multiplier)
			{
				GameObject instance = ObjectPool.getInstance("ObstacleConcrete", true);
				instance.transform.SetParent(transform, false);
				
				return instance;
			}

			return null;
		}


		public GameObject createReduction()
		{
			float multiplier;
			
			if (hasObstacleReduction)
			{
				// With a barrel already present, 0.54 × 0.15 ≈ 0.081, a little over an eighth of
				// the usual chance.
				multiplier = 0.15f;
			}
			else
			{
				multiplier = 1.0f;
			}

			if (Random.value < reductionProbability * multiplier)
			{
				GameObject instance = ObjectPool.getInstance("ObstacleReduction", true);
				instance.transform.SetParent(transform, false);
				
				return instance;
			}
			
			return null;
		}
		
		
		public GameObject createOilPuddle()
		{
			float multiplier;
			
			if (hasOilPuddle)
			{
				multiplier = 0.15f;
			}
			else
			{
				multiplier = 1.0f;
			}
			
			if (Random.value < oilPuddleProbability * multiplier)
			{
				GameObject instance = ObjectPool.getInstance("OilPuddle", true);
				instance.transform.SetParent(transform, false);
				
				return instance;
			}
			
			return null;
		}


		public GameObject createQuestObject(List<int> positionList)
		{
			// Returns null without an active quest; the quest may also return null, in which case
			// nothing is parented.
			if (SettingManager.instance.quest != null)
			{
				GameObject instance = SettingManager.instance.quest.getRoadObject(positionList);

				if (instance != null)
				{
					instance.transform.SetParent(transform, false);
				}

				return instance;
			}
			
			return null;
		}
	}
}
