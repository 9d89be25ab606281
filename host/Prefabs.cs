/*
 * Builds a blank prefab for each resource path the game loads and registers each one with
 * EngineHost under that path. register walks the vehicle table, obstacles and pickups,
 * decorations, road pieces, market items and side-wall signs. The shared builders buildVehicle,
 * obstacle and roadElement are also used by Level for the objects placed in the scene. Each prefab
 * is built with root(), so it is inactive while it is registered.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using doodleRace;
using static Host.Build;

namespace Host
{
	/// <summary>
	/// The prefabs under every resource path the game loads, as blank placeholders.
	/// </summary>
	static class Prefabs
	{
		/// <summary>
		/// The market's vehicles, each with the world it brings and its booster (or none).
		/// </summary>
		public static readonly (string name, VehicleBase.EnvironmentType world, Type booster)[] vehicles = {
			("FormulaOne", VehicleBase.EnvironmentType.Day, typeof(BoostRam)),
			("Buggy", VehicleBase.EnvironmentType.Day, typeof(BoostPortal)),
			("Wrecker", VehicleBase.EnvironmentType.Day, typeof(BoostRam)),
			("BabyCar", VehicleBase.EnvironmentType.Day, null),
			("Police", VehicleBase.EnvironmentType.Night, typeof(BoostRam)),
			("BathroomDuck", VehicleBase.EnvironmentType.Ocean, null),
			("GarbageTruck", VehicleBase.EnvironmentType.Day, typeof(BoostExplosive)),
			("BugCar", VehicleBase.EnvironmentType.Day, null),
			("FormulaTwo", VehicleBase.EnvironmentType.Day, typeof(BoostPortal)),
			("TrojanHorse", VehicleBase.EnvironmentType.SilentPictures, typeof(BoostPortal)),
			("Bus", VehicleBase.EnvironmentType.Day, typeof(BoostRam)),
			("Motorcycle", VehicleBase.EnvironmentType.Night, null),
			("Lorry", VehicleBase.EnvironmentType.Day, typeof(BoostRam)),
			("Handcart", VehicleBase.EnvironmentType.SilentPictures, null),
			("Tractor", VehicleBase.EnvironmentType.Autumn, typeof(BoostExplosive)),
			("Sidecar", VehicleBase.EnvironmentType.Night, null),
			("Yacht", VehicleBase.EnvironmentType.Ocean, typeof(BoostPortal)),
			("Cart", VehicleBase.EnvironmentType.Autumn, null),
			("MoonRover", VehicleBase.EnvironmentType.Cosmos, typeof(BoostPortal)),
			("FlyingSaucer", VehicleBase.EnvironmentType.Cosmos, typeof(BoostExplosive)),
			("Harvester", VehicleBase.EnvironmentType.Autumn, typeof(BoostExplosive)),
			("FormulaRetro", VehicleBase.EnvironmentType.SilentPictures, null),
			("Truck", VehicleBase.EnvironmentType.Day, typeof(BoostRam)),
			("RomanticJacuzzy", VehicleBase.EnvironmentType.Ocean, null),
			("Chopper", VehicleBase.EnvironmentType.Night, typeof(BoostRam)),
			("MoonBuggy", VehicleBase.EnvironmentType.Cosmos, typeof(BoostPortal)),
			("Bobsleigh", VehicleBase.EnvironmentType.Day, typeof(BoostPortal)),
			("DriverlessCar", VehicleBase.EnvironmentType.Night, typeof(BoostExplosive)),
			("SnowScooter", VehicleBase.EnvironmentType.Day, null),
			("Carriage", VehicleBase.EnvironmentType.SilentPictures, null),
		};

		/// <summary>
		/// The road decorations that the worlds name.
		/// </summary>
		public static readonly string[] decorations = { "Bush", "Maple", "Palm", "Crater" };

		/// <summary>
		/// A single array shared by every obstacle that obstacle() builds; each gets a reference to
		/// this same array, not a copy of it.
		/// </summary>
		static readonly AudioClip[] _hits = { new AudioClip() { name = "Hit_1" }, new AudioClip() { name = "Hit_2" } };

		public static void register()
		{
			// Each vehicle yields three paths: the vehicle itself, its Particle object and its
			// Rigid object, the last with five scattered pieces. The 30 table entries give 90
			// registrations.
			foreach(var vehicle in vehicles) {
				EngineHost.registerPrefab("Vehicles/" + vehicle.name, buildVehicle(vehicle.name));
				GameObject particle = root(vehicle.name + "Particle", typeof(ParticleSystem));
				EngineHost.registerPrefab("Vehicles/" + vehicle.name + "Particle", particle);
				GameObject rigid = root(vehicle.name + "Rigid");
				// pieces() spreads the parts evenly on a circle of radius 0.5, at height 0.5. For
				// 5 pieces the step is 72 degrees, so piece 2 sits near (0.155, 0.5, 0.476).
				pieces(rigid, 5);
				EngineHost.registerPrefab("Vehicles/" + vehicle.name + "Rigid", rigid);
			}

			// Pickups pass true and get a bobbing Model and a second sound. The three barriers
			// pass false, and two of them use BarrierController.
			EngineHost.registerPrefab("Obstacles/BonusGold", obstacle("BonusGold", typeof(BonusController), true));
			EngineHost.registerPrefab("Obstacles/BonusPlatinum", obstacle("BonusPlatinum", typeof(BonusController), true));
			foreach(string boost in new[] { "BoostRam", "BoostPortal", "BoostWeapon", "BoostExplosive" }) {
				EngineHost.registerPrefab("Obstacles/" + boost, obstacle(boost, typeof(BoostController), true));
			}
			EngineHost.registerPrefab("Obstacles/PowerUp", obstacle("PowerUp", typeof(PowerUpController), true));
			EngineHost.registerPrefab("ObstacleBarrier", obstacle("ObstacleBarrier", typeof(BarrierController), false));
			EngineHost.registerPrefab("ObstacleConcrete", obstacle("ObstacleConcrete", typeof(ConcreteController), false));
			EngineHost.registerPrefab("ObstacleReduction", obstacle("ObstacleReduction", typeof(BarrierController), false));

			// The oil puddle has a trigger box but no controller of its own.
			GameObject oil = root("OilPuddle", typeof(MeshRenderer));
			box(oil, new Vector3(2.5f, 0.5f, 4), true);
			EngineHost.registerPrefab("OilPuddle", oil);

			GameObject pitStop = root("PitStop", typeof(MeshRenderer), typeof(PitStopController));
			box(pitStop, new Vector3(3, 3, 2), true);
			EngineHost.registerPrefab("Obstacles/PitStop", pitStop);

			// Each of the four decorations gets five numbered variants plus one Constructor
			// object, 24 registrations in all.
			foreach(string decoration in decorations) {
				for(int i = 1; i <= 5; i++) EngineHost.registerPrefab("Decoration/" + decoration + "_" + i, root(decoration + "_" + i, typeof(MeshRenderer)));
				EngineHost.registerPrefab("Constructor/Environment" + decoration, root("Environment" + decoration, typeof(MeshRenderer)));
			}

			// Normal pieces are 24 long, while avenue and stadium pieces are 96, four times that.
			// RoadElement_start registered here is a separate object from the one Level lays in
			// the scene.
			foreach(string name in new[] { "RoadElement_1", "RoadElement_2" }) EngineHost.registerPrefab("Constructor/" + name, roadElement(name, typeof(RoadElement), 24));
			for(int i = 1; i <= 3; i++) EngineHost.registerPrefab("Constructor/RoadElement_avenue_" + i, roadElement("RoadElement_avenue_" + i, typeof(AvenueElement), 96));
			EngineHost.registerPrefab("Constructor/RoadElement_cross", roadElement("RoadElement_cross", typeof(CrossElement), 24));
			EngineHost.registerPrefab("Constructor/RoadElement_railway", roadElement("RoadElement_railway", typeof(RailwayElement), 24));
			foreach(string name in new[] { "RoadElement_lap", "RoadElement_record", "RoadElement_start" }) EngineHost.registerPrefab("Constructor/" + name, roadElement(name, typeof(RoadMarkedElement), 24));
			for(int i = 1; i <= 2; i++) EngineHost.registerPrefab("Constructor/RoadElement_stadium_" + i, roadElement("RoadElement_stadium_" + i, typeof(StadiumElement), 96));
			EngineHost.registerPrefab("Constructor/UtilityPole", root("UtilityPole", typeof(MeshRenderer)));

			// Twelve gift boxes, each with a Box and a Lid. The rigid version breaks into 6
			// pieces, spaced 60 degrees apart.
			for(int i = 1; i <= 12; i++) {
				GameObject giftBox = root("GiftBox_" + i, typeof(GiftBoxController));
				mesh(giftBox, "Box", Vector3.zero);
				mesh(giftBox, "Lid", new Vector3(0, 0.5f, 0));
				EngineHost.registerPrefab("Market/GiftBox_" + i, giftBox);

				GameObject giftBoxRigid = root("GiftBoxRigid_" + i, typeof(GiftBoxRigidController));
				pieces(giftBoxRigid, 6);
				EngineHost.registerPrefab("Market/GiftBoxRigid_" + i, giftBoxRigid);
			}
			GameObject gift = root("Gift", typeof(MeshRenderer), typeof(GiftController));
			text(child(gift, "Canvas", typeof(Canvas)), "Text");
			EngineHost.registerPrefab("Market/Gift", gift);
			EngineHost.registerPrefab("Market/MarketVehicleRenderer", marketItem("MarketVehicleRenderer", typeof(MarketVehicleRenderer)));
			EngineHost.registerPrefab("Market/MarketGiftRenderer", marketItem("MarketGiftRenderer", typeof(MarketGiftRenderer)));

			EngineHost.registerPrefab("Pedestrians/BabyCarAvatar", root("BabyCarAvatar", typeof(MeshRenderer)));

			// Every sign shows for 1.5 and has a gap of 4. The reminder below sets only its show
			// time, 2.5.
			foreach(string sign in new[] { "SignArrow", "SignCross", "SignSlash", "AdOutOfBrakes" }) {
				GameObject item = root(sign, typeof(MeshRenderer), typeof(SideWallItem));
				item.GetComponent<SideWallItem>().showTime = 1.5f;
				item.GetComponent<SideWallItem>().gap = 4;
				EngineHost.registerPrefab("SideWall/" + sign, item);
			}
			GameObject reminder = root("Reminder", typeof(MeshRenderer), typeof(SideWallLabelItem));
			reminder.GetComponent<SideWallLabelItem>().showTime = 2.5f;
			text(child(reminder, "Canvas", typeof(Canvas)), "Text");
			EngineHost.registerPrefab("SideWall/Reminder", reminder);
		}

		/// <summary>
		/// A vehicle: its body with the avatar, four wheels (a bobsleigh has a second avatar and no
		/// wheels) and the part shown only on the road.
		/// </summary>
		public static GameObject buildVehicle(string name)
		{
			// Array.Find returns the default tuple for an unknown name. That leaves the world at
			// the enum's zero value and the booster null, so no booster is added.
			var data = Array.Find(vehicles, vehicle => vehicle.name == name);
			bool isBobsleigh = name == "Bobsleigh";

			// For the bobsleigh, the GetComponent<VehicleBase> call that follows must find the
			// BobsleighController, so that controller has to derive from VehicleBase.
			GameObject vehicle = root(name, isBobsleigh ? typeof(BobsleighController) : typeof(VehicleBase), typeof(BodyNoise));
			VehicleBase vehicleBase = vehicle.GetComponent<VehicleBase>();
			vehicleBase.environment = data.world;
			vehicleBase.clearence = 0.3f;
			if(data.booster != null) vehicle.AddComponent(data.booster);

			GameObject body = child(vehicle, "Body", typeof(MeshRenderer));
			mesh(body, "Avatar", new Vector3(0, 0.6f, 0)).tag = "VehicleAvatar";
			if(isBobsleigh) {
				mesh(body, "Avatar_2", new Vector3(0, 0.6f, 0.8f)).tag = "VehicleAvatar";
			} else {
				// i % 2 picks the side and i < 2 picks the end. i = 0 gives (-0.8, 0, -1.2) and i
				// = 3 gives (0.8, 0, 1.2). The wheels are children of the vehicle, not of its
				// Body.
				for(int i = 0; i < 4; i++) mesh(vehicle, "Wheel_" + (i + 1), new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0, i < 2 ? -1.2f : 1.2f)).tag = "VehicleWheel";
			}
			// StateRoad sits 1.8 ahead of the vehicle's origin.
			child(vehicle, "StateRoad", new Vector3(0, 0, 1.8f), typeof(ParticleSystem));
			return vehicle;
		}

		/// <summary>
		/// An obstacle or pickup: the solid model (a pickup's with its bobbing "Model"), the
		/// broken pieces, and the hit sound (a pickup also has its pick sound).
		/// </summary>
		static GameObject obstacle(string name, Type controller, bool isPickup)
		{
			GameObject obstacle = root(name);
			// Every obstacle and pickup has the same 2 by 2 by 2 trigger.
			box(obstacle, new Vector3(2, 2, 2), true);

			GameObject solid = child(obstacle, "Solid", typeof(MeshRenderer));
			if(isPickup) mesh(solid, "Model", Vector3.zero);

			// The broken pieces start hidden.
			GameObject broken = inactive(child(obstacle, "Broken"));
			pieces(broken, 4);

			audio(obstacle, "SoundHit");
			if(isPickup) audio(obstacle, "Sound");

			// The controller is added last, after its children exist. The cast requires each
			// controller type to derive from DestructibleObstacle.
			DestructibleObstacle destructible = (DestructibleObstacle)obstacle.AddComponent(controller);
			destructible.hits = _hits;
			return obstacle;
		}

		/// <summary>
		/// A road piece with its surface; a marked one also has its sign and the trigger that
		/// tells the side wall.
		/// </summary>
		public static GameObject roadElement(string name, Type type, float length)
		{
			GameObject element = root(name);
			child(element, "RoadSurface", typeof(MeshRenderer));

			// Only marked pieces get a sign canvas 4 up and a trigger 16 wide, 4 high and 1 deep.
			if(type == typeof(RoadMarkedElement)) {
				text(child(element, "Canvas", new Vector3(0, 4, 0), typeof(Canvas)), "Text");
				GameObject trigger = child(element, "Trigger");
				box(trigger, new Vector3(16, 4, 1), true);
				trigger.AddComponent<RoadMarkedElementTrigger>();
			}

			// The cast requires type to derive from RoadElement. The length is set on the
			// component after it is added.
			RoadElement roadElement = (RoadElement)element.AddComponent(type);
			roadElement.length = length;
			return element;
		}

		static GameObject marketItem(string name, Type type)
		{
			GameObject item = root(name, typeof(MeshRenderer));
			// Unlike the other prefabs' colliders, this box is solid rather than a trigger.
			box(item, new Vector3(2, 2, 2), false);
			item.AddComponent(type);
			return item;
		}
	}
}
