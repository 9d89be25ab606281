using branoren;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Linq;

namespace doodleRace {
	/// <summary>
	/// A task the game hands out: it counts one kind of thing met in play up to a goal, and its
	/// reward is a gift box.
	/// </summary>
	public class Quest {

		public enum Kind { Distance, Speed, Barriers, Concretes, Cups, Boosters, PowerUps, PitStops }

		private readonly string _name;
		private readonly Kind _kind;
		private readonly float _goal;
		private float _progress;

		public Quest(string name, Kind kind, float goal) {
			_name = name;
			_kind = kind;
			_goal = goal;
		}

		public string name {
			get {
				return _name;
			}
		}

		/// <summary>
		/// Counts what took part: the player at the end of a run (the distance in km or the speed
		/// reached), or the obstacle, pickup or pit stop the car met.
		/// </summary>
		public void trigger(object pointer) {
			switch(_kind) {
				case Kind.Distance:
					if(pointer is PlayerController) {
						_progress = Mathf.Max(_progress, ((PlayerController)pointer).distance / PlayerController.UNITS_PER_KM);
					}
					break;
				case Kind.Speed:
					if(pointer is PlayerController) {
						_progress = Mathf.Max(_progress, SocialDecorator.convertScoreToSpeed(SocialDecorator.instance.speed));
					}
					break;
				case Kind.Barriers:
					if(pointer is BarrierController) _progress++;
					break;
				case Kind.Concretes:
					// only a block that broke counts, not one that the car crashed into
					if(pointer is ConcreteController && !((ConcreteController)pointer).isSolid) _progress++;
					break;
				case Kind.Cups:
					if(pointer is BonusController) _progress += ((BonusController)pointer).multiplier;
					break;
				case Kind.Boosters:
					if(pointer is BoostController) _progress++;
					break;
				case Kind.PowerUps:
					if(pointer is PowerUpController) _progress++;
					break;
				case Kind.PitStops:
					if(pointer is PitStopController) _progress++;
					break;
			}
		}

		public bool isFinished() {
			return _progress >= _goal;
		}

		public string getDesciption() {
			if(isFinished()) {
				return LocaleManager.getString("quest_finished");
			}

			string format = LocaleManager.getString("quest_" + _kind.ToString().ToLowerInvariant());
			return string.Format(format, NumberFormatter.format(_goal), NumberFormatter.format(_progress));
		}

		/// <summary>
		/// A pit stop quest puts a pit stop on about one road piece in ten, in the first free lane,
		/// which it takes off the list; other quests need nothing on the road.
		/// </summary>
		public GameObject getRoadObject(List<int> lanes) {
			if(_kind != Kind.PitStops || isFinished() || lanes.Count == 0 || Random.value > 0.1f) {
				return null;
			}

			if(!ObjectPool.hasInstance("PitStop")) {
				ObjectPool.poolInstanceFromResourses("Obstacles/PitStop", 2);
			}

			GameObject instance = ObjectPool.getInstance("PitStop", true);
			instance.transform.localPosition = new Vector3(lanes[0], 0, 0);
			lanes.RemoveAt(0);

			return instance;
		}

		public string ToXMLString() {
			return new XElement("quest", new XAttribute("progress", _progress)).ToString();
		}

		internal void restoreProgress(string data) {
			_progress = (float)XElement.Parse(data).Attribute("progress");
		}
	}
}
