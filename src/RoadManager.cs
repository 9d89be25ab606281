/*
 * Extends the road by appending pooled road elements along negative z, with _frontPosition
 * tracking the far end. Each addItem recomputes special-element chances from distance and tries
 * avenue, cross, railway and stadium in that order, never repeating the special type just placed.
 * Otherwise it builds a default element, which may mark a new personal record, a friend's score or
 * a kilometre lap. Start registers the authored starting elements and a random per-run seed passed
 * to every element. Update shows a one-off notice for a new speed record.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using branoren;
using System.Collections.Generic;

namespace doodleRace
{
	public class RoadManager : MonoBehaviour
	{
		/// <summary>
		/// Each flag reflects only the most recently added element, so a special type cannot appear
		/// twice in a row.
		/// </summary>
		[HideInInspector]
		public bool hasAvenue;
		[HideInInspector]
		public bool hasCross;
		[HideInInspector]
		public bool hasRailway;
		[HideInInspector]
		public bool hasStadium;


		[Tooltip("Если флаг установлен, можно установить специальные вероятности появления тех или иных объектов.")]
		public bool overrideProbabilities;
		[Tooltip("Вероятность появления проспекта [0 - 1].")]
		public float avenueProbability;
		[Tooltip("Вероятность появления перекрестка [0 - 1].")]
		public float crossProbability;
		[Tooltip("Вероятность появления ЖД переезда [0 - 1].")]
		public float railwayProbability;
		[Tooltip("Вероятность появления трибуны [0 - 1].")]
		public float stadiumProbability;


		/// <summary>
		/// Per-run random offset in [0, 0.15], passed to every element's create.
		/// </summary>
		float _seed;
		/// <summary>
		/// Count of elements placed, including the authored ones from Start; lap markers appear
		/// when it is a multiple of 21.
		/// </summary>
		int _roadElementIndex;
		/// <summary>
		/// One-shot guards: the record marker and the speed notice each appear at most once per
		/// manager.
		/// </summary>
		bool _elementNewDistanceAdded;
		bool _elementNewSpeedAdded;

		/// <summary>
		/// userIDs already marked by a friend element, so each friend gets a single marker.
		/// </summary>
		readonly Dictionary<string, bool> _elementUserNewDistanceAddedTable = new Dictionary<string, bool>();

		/// <summary>
		/// Local z of the road's far end; it only decreases as elements are added.
		/// </summary>
		Vector3 _frontPosition = Vector3.zero;


		public void updateLocale()
		{
			Transform roadElementStart = transform.FindChild("RoadElement_start");

			if (roadElementStart != null)
			{
				RoadMarkedElement roadMarkedElement = roadElementStart.GetComponent<RoadMarkedElement>();
				roadMarkedElement.label = LocaleManager.getString("interface_start");
			}
		}


		public void addItem(bool additionalObjects = true)
		{
			// The road grows along negative z, so negating gives the positive distance travelled.
			redistributeProbabilities(-_frontPosition.z);

			RoadElement roadElement;

			// Each later branch rolls only if the earlier ones failed, so a type's effective
			// chance is below its field. Integer Random.Range excludes the maximum, giving
			// variants 1–3 here and 1–2 for the stadium.
			if (!hasAvenue && Random.value < avenueProbability)
			{
				int index = Random.Range(1, 4);
				GameObject instance = ObjectPool.getInstance("RoadElement_avenue_" + index);
				roadElement = instance.GetComponent<RoadElement>();
			}
			else if (!hasCross && Random.value < crossProbability)
			{
				GameObject instance = ObjectPool.getInstance("RoadElement_cross");
				roadElement = instance.GetComponent<RoadElement>();
			}
			else if (!hasRailway && Random.value < railwayProbability)
			{
				GameObject instance = ObjectPool.getInstance("RoadElement_railway");
				roadElement = instance.GetComponent<RoadElement>();
			}
			else if (!hasStadium && Random.value < stadiumProbability)
			{
				int index = Random.Range(1, 3);
				GameObject instance = ObjectPool.getInstance("RoadElement_stadium_" + index);
				roadElement = instance.GetComponent<RoadElement>();
			}
			else
			{
				roadElement = createDefault();
			}

			hasAvenue = (roadElement is AvenueElement);
			hasCross = (roadElement is CrossElement);
			hasRailway = (roadElement is RailwayElement);
			hasStadium = (roadElement is StadiumElement);

			// The element is centred half a length past the front. With the front at -100 and
			// length 20, it sits at -110 and the front moves to -120.
			float halfLength = roadElement.length * 0.5f;
			_frontPosition.z -= halfLength;

			roadElement.transform.SetParent(transform, false);
			roadElement.transform.localPosition = _frontPosition;
			roadElement.transform.localRotation = Quaternion.identity;
			roadElement.gameObject.SetActive(true);

			// Receives the distance to the element's centre and the run seed.
			roadElement.create(-_frontPosition.z, _seed);

			_frontPosition.z -= halfLength;

			_roadElementIndex++;
		}


		RoadElement createDefault()
		{
			GameObject instance;

			float newTopDistance = SocialDecorator.convertScoreToDistance(SocialDecorator.instance.distanceTop);
			float currentDistance = -_frontPosition.z;

			// Outside the tutorial, a record marker appears once, when the road first reaches the
			// player's best distance; a best of 0 means no record yet.
			if (!SettingManager.instance.tutorialEnabled && !_elementNewDistanceAdded && newTopDistance <= currentDistance && newTopDistance > 0.0f)
			{                                     	
				instance = ObjectPool.getInstance("RoadElement_record");

				RoadMarkedElement roadMarkedElement = instance.GetComponent<RoadMarkedElement>();
				roadMarkedElement.label = LocaleManager.getString("interface_new_top");
				roadMarkedElement.sideWallLabel = LocaleManager.getString("interface_new_top");
				
				_elementNewDistanceAdded = true;
			}
			else
			{
				IScore overtakingFriend = SocialDecorator.instance.getOvertakingFriend(currentDistance);
				IUserProfile overtakingUserProfile = null;

				if (overtakingFriend != null)
				{
					overtakingUserProfile = SocialDecorator.instance.getUserProfile(overtakingFriend.userID);
				}

				// Each friend being overtaken gets one marker outside the tutorial.
				if (!SettingManager.instance.tutorialEnabled && overtakingUserProfile != null && !_elementUserNewDistanceAddedTable.ContainsKey(overtakingFriend.userID))
				{
					string name = overtakingUserProfile.userName;
					
					// The road label allows up to 15 characters, and the side wall 13 because the
					// distance line follows.
					if (name.Length > 15)
					{
						name = name.Substring(0, 15);
					}

					instance = ObjectPool.getInstance("RoadElement_record");
					RoadMarkedElement roadMarkedElement = instance.GetComponent<RoadMarkedElement>();
					roadMarkedElement.label = name;

					if (name.Length > 13)
					{
						name = name.Substring(0, 13);
					}

					// The score is divided by 100 for kilometres, so a value of 1250 shows 12.5.
					roadMarkedElement.sideWallLabel = name + "\n" + NumberFormatter.format(overtakingFriend.value / 100.0f) + " " + LocaleManager.getString("interface_km");

					_elementUserNewDistanceAddedTable[overtakingFriend.userID] = true;
				}
				else if (_roadElementIndex % 21 == 0)
				{
					float kmPerElement = 1.0f / 21.0f;
					instance = ObjectPool.getInstance("RoadElement_lap");
					RoadMarkedElement roadMarkedElement = instance.GetComponent<RoadMarkedElement>();
					roadMarkedElement.label = NumberFormatter.format(kmPerElement * _roadElementIndex) + " " + LocaleManager.getString("interface_km");
				}
				else
				{
					// Random.Range(1, 3) picks plain variant 1 or 2.
					int index = Random.Range(1, 3);
					instance = ObjectPool.getInstance("RoadElement_" + index);
				}
			}

			return instance.GetComponent<RoadElement>();
		}


		public void redistributeProbabilities(float x)
		{
			if (overrideProbabilities)
			{
				return;
			}

			// Each chance ramps by 0.01 per 100 units and caps at 0.25. At x = 2000, avenue is
			// 0.15, cross 0.10 and railway 0.05; they start at 500, 1000 and 1500.
			avenueProbability = Mathf.Clamp((x - 500.0f) / 10000.0f, 0.0f, 0.25f);
			crossProbability = Mathf.Clamp((x - 1000.0f) / 10000.0f, 0.0f, 0.25f);
			railwayProbability = Mathf.Clamp((x - 1500.0f) / 10000.0f, 0.0f, 0.25f);

			Stats.setValue("x", x);
			Stats.setValue("avenueProbability", avenueProbability);
			Stats.setValue("crossProbability", crossProbability);
			Stats.setValue("railwayProbability", railwayProbability);
		}


		public void Start()
		{
			// -1 marks the shared static road hue as unset, so it is chosen once, in the range
			// 180–300.
			if (RoadElement.color == -1.0f)
			{
				RoadElement.color = 180.0f + Random.value * 120.0f;
			}

			// Sessions are capped at 50, so the seed never exceeds 50 × 0.003 = 0.15; after 20
			// sessions the cap is 0.06.
			float gameSessionComponent = Mathf.Clamp(SettingManager.instance.gameSessionOverall, 0, 50);
			float seedMultiplier = gameSessionComponent * 0.003f;

			_seed = Random.value * seedMultiplier;
				
			RoadElement element = null;
			
			// At least one child is needed, or element stays null and the final adjustment throws;
			// each authored element advances the front by its full length.
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				element = child.GetComponent<RoadElement>();

				element.create(0.0f, _seed);
				_frontPosition.z -= element.length;

				_roadElementIndex++;
			}
			
			// Adding back half the last length: two children of length 20 move the front to -40,
			// then to -30.
			_frontPosition.z += element.length * 0.5f;
		}


		public void Update()
		{
			if (!_elementNewSpeedAdded)
			{
				// speedTop > 0 requires an earlier speed record, so a first run shows no notice.
				if (SocialDecorator.instance.speedTop < SocialDecorator.instance.speed && SocialDecorator.instance.speedTop > 0)
				{	
					string text = LocaleManager.getString("interface_new_speed");
					DoodleRace.instance.sideWall.pushItem("Reminder", text);
					
					DoodleRace.instance.paparazzo.activate(0.0f, ScreenshotData.Type.Speed, string.Empty);
					
					_elementNewSpeedAdded = true;
				}
			}
		}
	}
}
