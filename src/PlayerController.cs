using branoren;
using UnityEngine;
using System.Collections.Generic;

namespace doodleRace {
	/// <summary>
	/// The player's car. It has no brakes: it drives along -z and climbs to a higher speed at
	/// every gear change, steered by a finger on the left or right half of the screen. In the menu
	/// and after a run it drives itself. It also lays the road ahead and takes back what it has
	/// left behind.
	/// </summary>
	public class PlayerController : ObjectBase {

		public const string STATE_UNCONTROLLABLE = "uncontrollable";
		public const string STATE_CRASH = "crash";

		public AudioSource engineSound;
		public AudioSource transmissionDown;
		public AudioSource oilPuddle;

		[Tooltip("The speed (km/h) the car climbs to at the start.")]
		public float startSpeed = 30;
		[Tooltip("The speed (km/h) a gear change adds.")]
		public float transmissionStep = 8;
		[Tooltip("Seconds between gear changes.")]
		public float transmissionTime = 10;
		[Tooltip("How fast the speed follows a change, in km/h per second.")]
		public float accelerationRate = 12;
		[Tooltip("Sideways speed in units per second at full steering.")]
		public float steeringSpeed = 10;
		[Tooltip("Seconds an oil puddle takes control away.")]
		public float oilDuration = 1.2f;
		[Tooltip("Seconds a power-up lasts.")]
		public float powerUpDuration = 5;

		/// <summary>
		/// Road units to a kilometre, as the instrument panel shows them.
		/// </summary>
		public const float UNITS_PER_KM = 500;

		// road kept ahead of the car and behind it, in units
		private const float ROAD_AHEAD = 120;
		private const float ROAD_BEHIND = 30;

		private static readonly float[] _lanes = { -6, -2, 2, 6 };

		[HideInInspector]
		public float speedThreshold;
		[HideInInspector]
		public float pitchThreshold = 1;
		[HideInInspector]
		public bool isAutomatic = true;

		private float _speed;
		private float _clutch;
		private float _transmissionCounter;
		private float _uncontrollableCounter;
		private float _collisionCounter;
		private float _powerUpCounter;
		private Vector3 _acceleration;

		private Transform _vehicle;
		private Transform _vehicleParticle;
		private Transform _vehicleRigid;
		private VehicleBase _vehicleBase;
		private Boost _booster;

// ---------------------------------------------------------------------

		public override string state {
			get {
				return base.state;
			}
			set {
				base.state = value;

				if(value == STATE_UNCONTROLLABLE) {
					_uncontrollableCounter = oilDuration;
				}
			}
		}

		/// <summary>
		/// The km/h figure of the instrument panel.
		/// </summary>
		public float speedScore {
			get {
				return _speed;
			}
		}

		/// <summary>
		/// Units driven from the start of the road.
		/// </summary>
		public float distance {
			get {
				return -transform.localPosition.z;
			}
		}

		/// <summary>
		/// How hard the car pulls: positive while it speeds up, negative while it slows down.
		/// </summary>
		public float clutch {
			get {
				return _clutch;
			}
		}

		/// <summary>
		/// The steering input in x, -1 (left) to 1 (right).
		/// </summary>
		public Vector3 acceleration {
			get {
				return _acceleration;
			}
		}

		/// <summary>
		/// True for a moment after the car hits an obstacle without crashing.
		/// </summary>
		public bool isCollisioned {
			get {
				return _collisionCounter > 0 && state != STATE_CRASH;
			}
		}

		public Boost booster {
			get {
				return _booster;
			}
		}

		/// <summary>
		/// The body on the car; the one before goes back to the pool.
		/// </summary>
		public Transform vehicle {
			get {
				return _vehicle;
			}
			set {
				if(_vehicle != null) {
					_vehicleBase.poolState();
					ObjectPool.poolInstance(_vehicle.gameObject);
				}

				_vehicle = value;
				_vehicleBase = value.GetComponent<VehicleBase>();
				_booster = value.GetComponent<Boost>();
				if(_booster != null) {
					_booster.isCharged = false;
				}

				place(value, _vehicleBase.clearence);
				value.gameObject.SetActive(true);
				_vehicleBase.roadState();
			}
		}

		/// <summary>
		/// The crash effect of the vehicle, shown when the car explodes.
		/// </summary>
		public Transform vehicleParticle {
			get {
				return _vehicleParticle;
			}
			set {
				_vehicleParticle = replace(_vehicleParticle, value);
			}
		}

		/// <summary>
		/// The vehicle in pieces, which takes the body's place when the car explodes.
		/// </summary>
		public Transform vehicleRigid {
			get {
				return _vehicleRigid;
			}
			set {
				_vehicleRigid = replace(_vehicleRigid, value);
			}
		}

		/// <summary>
		/// The item before goes back to the pool; the new one is placed on the car.
		/// </summary>
		private Transform replace(Transform before, Transform item) {
			if(before != null) {
				ObjectPool.poolInstance(before.gameObject);
			}
			place(item, 0);
			return item;
		}

		private void place(Transform item, float height) {
			item.SetParent(transform, false);
			item.localPosition = new Vector3(0, height, 0);
			item.localRotation = Quaternion.identity;
			item.localScale = Vector3.one;
		}

// ---------------------------------------------------------------------

		public void chargeBooster() {
			if(_booster != null) {
				_booster.isCharged = true;
				DoodleRace.instance.mainMenu.sensorPanel.setBoost(true);
			}
		}

		public void unchargeBooster() {
			if(_booster != null) {
				_booster.isCharged = false;
			}
		}

		/// <summary>
		/// A power-up gives one gear more for a few seconds.
		/// </summary>
		public void activatePowerUp() {
			if(_powerUpCounter <= 0) {
				speedThreshold += transmissionStep;
			}
			_powerUpCounter = powerUpDuration;

			DoodleRace.instance.mainMenu.sensorPanel.setPowerUp(true);
		}

		/// <summary>
		/// The crash: the body gives way to its pieces, the car stops, and the game is over after
		/// delay seconds.
		/// </summary>
		public void explode(float delay) {
			state = STATE_CRASH;

			_vehicle.gameObject.SetActive(false);

			_vehicleParticle.gameObject.SetActive(true);
			ParticleSystem particles = _vehicleParticle.GetComponent<ParticleSystem>();
			if(particles != null) {
				particles.Play();
			}

			_vehicleRigid.gameObject.SetActive(true);
			foreach(Rigidbody piece in _vehicleRigid.GetComponentsInChildren<Rigidbody>()) {
				Vector3 direction = (piece.transform.localPosition + Vector3.up).normalized;
				piece.AddForce((direction + Vector3.back * _speed / 60) * Random.Range(2.0f, 5.0f), ForceMode.Impulse);
				piece.AddTorque(Random.insideUnitSphere * 2, ForceMode.Impulse);
			}

			Invoke("gameOver", delay);
		}

		private void gameOver() {
			dispatchEvent(new GameEvent(GameEvent.GAME_OVER));
		}

		/// <summary>
		/// The pause button of the instrument panel and the resume button of the pause menu.
		/// </summary>
		public void pauseButtonClick() {
			dispatchEvent(new CustomEvent("paused"));
		}

		/// <summary>
		/// In portrait the road fills less of the screen's width, so the car steers slower.
		/// </summary>
		public void changeOrientation(ScreenOrientation orientation) {
			if(orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown) {
				steeringSpeed = 7;
			} else {
				steeringSpeed = 10;
			}
		}

// ---------------------------------------------------------------------

		/// <summary>
		/// -1 or 1 while a finger is on the left or right half of the screen, else 0.
		/// </summary>
		private float readSteering() {
			if(Input.touchCount > 0) {
				Touch touch = Input.GetTouch(0);
				if(touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) {
					return touch.position.x < Screen.width / 2 ? -1 : 1;
				}
			} else if(Input.GetMouseButton(0)) {
				return Input.mousePosition.x < Screen.width / 2 ? -1 : 1;
			}
			return 0;
		}

		/// <summary>
		/// The self-driving car heads for the lane whose next concrete block is farthest ahead.
		/// </summary>
		private float autoSteering() {
			float bestLane = transform.localPosition.x;
			float bestDistance = -1;

			ConcreteController[] concretes = DoodleRace.instance.obstacleManager.GetComponentsInChildren<ConcreteController>();

			for(int i = 0; i < _lanes.Length; i++) {
				float nearest = float.MaxValue;
				foreach(ConcreteController concrete in concretes) {
					float ahead = transform.position.z - concrete.transform.position.z;
					if(concrete.isSolid && ahead > -2 && Mathf.Abs(concrete.transform.position.x - _lanes[i]) < 2.5f) {
						nearest = Mathf.Min(nearest, ahead);
					}
				}
				// ties go to the lane closest to the car
				if(nearest > bestDistance + 0.01f || (nearest >= bestDistance - 0.01f && Mathf.Abs(_lanes[i] - transform.localPosition.x) < Mathf.Abs(bestLane - transform.localPosition.x))) {
					bestDistance = nearest;
					bestLane = _lanes[i];
				}
			}

			return Mathf.Clamp((bestLane - transform.localPosition.x) * 0.5f, -1, 1);
		}

		/// <summary>
		/// New road pieces are laid ahead; the pieces and obstacles left behind go back to the pool.
		/// </summary>
		private void updateRoad() {
			DoodleRace game = DoodleRace.instance;
			RoadManager roadManager = game.roadManager;
			float z = transform.position.z;

			float front = z;
			List<Transform> behind = new List<Transform>();
			foreach(Transform item in roadManager.transform) {
				RoadElement roadElement = item.GetComponent<RoadElement>();
				front = Mathf.Min(front, item.position.z - roadElement.length * 0.5f);
				if(item.position.z - roadElement.length * 0.5f > z + ROAD_BEHIND) {
					behind.Add(item);
				}
			}

			foreach(Transform item in behind) {
				item.GetComponent<RoadElement>().destroy();
				ObjectPool.poolInstance(item.gameObject);
			}

			while(front > z - ROAD_AHEAD) {
				roadManager.addItem();
				front -= roadManager.transform.GetChild(roadManager.transform.childCount - 1).GetComponent<RoadElement>().length;
			}

			foreach(Transform obstacle in game.obstacleManager.transform) {
				if(obstacle.position.z > z + ROAD_BEHIND) {
					ObjectPool.poolInstance(obstacle.gameObject);
				}
			}
		}

// --- MONOBEHAVIOUR INTERFACE ---------------------------------------------

		public void Start() {
			speedThreshold = startSpeed;
			engineSound.Play();
		}

		public void Update() {
			float deltaTime = Time.deltaTime;

			if(state == STATE_CRASH) {
				// the wreck comes to a halt
				_speed = Mathf.MoveTowards(_speed, 0, 100 * deltaTime);
				_clutch = -1;
				_vehicleBase.speed = 0;
				return;
			}

			// gears
			if(!isAutomatic) {
				_transmissionCounter += deltaTime;
				if(_transmissionCounter >= transmissionTime) {
					_transmissionCounter = 0;
					speedThreshold += transmissionStep;
				}
			}

			if(_powerUpCounter > 0) {
				_powerUpCounter -= deltaTime;
				if(_powerUpCounter <= 0) {
					speedThreshold -= transmissionStep;
					DoodleRace.instance.mainMenu.sensorPanel.setPowerUp(false);
				}
			}

			_clutch = Mathf.Clamp((speedThreshold - _speed) / transmissionStep, -1, 1);
			_speed = Mathf.MoveTowards(_speed, speedThreshold, Mathf.Abs(_clutch) * accelerationRate * deltaTime);

			pitchThreshold = Mathf.MoveTowards(pitchThreshold, 0.8f + _speed / 100, 0.5f * deltaTime);
			engineSound.pitch = pitchThreshold;

			// steering: an oil puddle keeps the last steering for a moment
			if(state == STATE_UNCONTROLLABLE) {
				_uncontrollableCounter -= deltaTime;
				if(_uncontrollableCounter <= 0) {
					state = STATE_INDEFINITE;
				}
			} else {
				float steering = isAutomatic ? autoSteering() : readSteering();
				_acceleration.x = Mathf.MoveTowards(_acceleration.x, steering, 6 * deltaTime);
			}

			if(_collisionCounter > 0) {
				_collisionCounter -= deltaTime;
			}

			float unitsPerSecond = _speed / 3600 * UNITS_PER_KM;

			Vector3 position = transform.localPosition;
			position.x = Mathf.Clamp(position.x + _acceleration.x * steeringSpeed * deltaTime, -7, 7);
			position.z -= unitsPerSecond * deltaTime;
			transform.localPosition = position;

			_vehicleBase.speed = unitsPerSecond;
			_vehicleBase.updateWheels(Vector3.back, _acceleration);

			updateRoad();
		}

		/// <summary>
		/// A barrier, a water barrel or a concrete block shakes the car; a water barrel also takes
		/// a gear away, and oil takes control away for a moment.
		/// </summary>
		public void OnTriggerEnter(Collider collider) {
			if(state == STATE_CRASH) return;

			if(collider.GetComponent<BarrierController>() != null || collider.GetComponent<ConcreteController>() != null) {
				_collisionCounter = 0.5f;
			}

			if(collider.name == "ObstacleReduction") {
				speedThreshold = Mathf.Max(startSpeed, speedThreshold - transmissionStep);
				transmissionDown.Play();
				pitchThreshold -= 0.35f;
			} else if(collider.name == "OilPuddle") {
				state = STATE_UNCONTROLLABLE;
				oilPuddle.Play();
			}
		}
	}
}
