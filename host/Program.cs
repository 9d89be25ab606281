using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using branoren;
using doodleRace;

namespace Host
{
	/// <summary>
	/// The start: builds level 0 and the prefabs on the engine stand-in, runs frames and reads
	/// typed commands, one a line.
	/// Usage: Host [teaser] [--data DIR] [--seed N] [--language NAME]
	/// </summary>
	public class Program
	{
		public static void Main(string[] args)
		{
			Session session = new Session(args);
			string line;
			while((line = System.Console.In.ReadLine()) != null && session.execute(line)) { }
			session.end();
		}
	}

	/// <summary>
	/// One run of the game, driven by commands.
	/// </summary>
	public class Session
	{
		const string HELP = "commands: wait S | click PATH | toggle PATH | item N | touch X Y | release | key NAME | pause | resume | console WORDS | look | quit";

		public Session(string[] args)
		{
			// the device: an Android phone held in landscape, in English unless told otherwise
			EngineHost.setPlatform(RuntimePlatform.Android);
			EngineHost.setScreen(1920, 1080);
			EngineHost.setSystemLanguage(SystemLanguage.English);

			bool teaser = false;
			for(int i = 0; i < args.Length; i++) {
				if(args[i] == "teaser") teaser = true;
				else if(args[i] == "--data" && i + 1 < args.Length) EngineHost.setPersistentDataPath(args[++i]);
				else if(args[i] == "--seed" && i + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[++i], CultureInfo.InvariantCulture));
				else if(args[i] == "--language" && i + 1 < args.Length) EngineHost.setSystemLanguage((SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[++i]));
				else throw new ArgumentException("usage: Host [teaser] [--data DIR] [--seed N] [--language NAME]");
			}

			Prefabs.register();
			EngineHost.levelBuilder = index => Level.build(teaser);
			Level.build(teaser);
			runFrames(1);
		}

		/// <summary>
		/// Runs one command; false once the session is over.
		/// </summary>
		public bool execute(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if(words.Length == 0 || words[0].StartsWith("#")) return true;

			try {
				switch(words[0]) {
					case "wait":
						runFrames((int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * framesPerSecond));
						break;
					case "click":
						Button button = find<Button>(words[1]);
						if(button != null && button.enabled && button.interactable) button.onClick.Invoke();
						else System.Console.WriteLine("[host] no active button at " + words[1]);
						break;
					case "toggle":
						Toggle toggle = find<Toggle>(words[1]);
						if(toggle != null && toggle.enabled && toggle.interactable) toggle.isOn = !toggle.isOn;
						else System.Console.WriteLine("[host] no active toggle at " + words[1]);
						break;
					case "item":
						tapItem(int.Parse(words[1], CultureInfo.InvariantCulture));
						break;
					case "touch":
						EngineHost.touch(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
						break;
					case "release":
						EngineHost.release();
						break;
					case "key":
						EngineHost.pressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
						runFrames(1);
						break;
					case "pause":
						EngineHost.applicationPause(true);
						break;
					case "resume":
						EngineHost.applicationPause(false);
						break;
					case "console":
						global::Console.execute(line.Trim().Substring("console".Length));
						break;
					case "look":
						System.Console.Write(look());
						break;
					case "quit":
						return false;
					default:
						System.Console.WriteLine("[host] " + HELP);
						break;
				}
			} catch(Exception e) when(e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
				System.Console.WriteLine("[host] cannot read '" + line.Trim() + "': " + HELP);
			}
			return !EngineHost.quitRequested;
		}

		/// <summary>
		/// The application ends, as on a device: every object is destroyed (the game saves its
		/// settings then).
		/// </summary>
		public void end()
		{
			EngineHost.shutdown();
		}

		static int framesPerSecond { get { return Application.targetFrameRate > 0 ? Application.targetFrameRate : 60; } }

		static void runFrames(int count)
		{
			for(int i = 0; i < count && !EngineHost.quitRequested; i++) EngineHost.runFrame(1.0f / framesPerSecond);
		}

		/// <summary>
		/// A component on the active object at a path under the level ("MainMenu/StartMenuBar/…").
		/// </summary>
		static T find<T>(string path) where T : Component
		{
			GameObject gameObject = GameObject.Find(Level.ROOT + "/" + path);
			return gameObject == null ? null : gameObject.GetComponent<T>();
		}

		/// <summary>
		/// A tap on market item N, which only lands while its collider takes taps.
		/// </summary>
		static void tapItem(int index)
		{
			foreach(MarketItemRenderer item in UnityEngine.Object.FindObjectsOfType<MarketItemRenderer>()) {
				if(item.index == index && item.getCollider().enabled) {
					item.gameObject.SendMessage("OnMouseUpAsButton");
					return;
				}
			}
			System.Console.WriteLine("[host] no market item " + index + " to tap");
		}

		/// <summary>
		/// What the screen shows: the fade, the open panels and bars, the player's figures, the
		/// market items and the text of every visible UI text.
		/// </summary>
		public static string look()
		{
			StringBuilder result = new StringBuilder();
			result.AppendLine("--- look");
			if(ScreenOverlay.instance.alpha > 0) result.AppendLine("fade: " + (ScreenOverlay.instance.alpha == 1 ? "black" : "fading"));
			if(Time.timeScale == 0) result.AppendLine("paused");

			List<string> open = new List<string>();
			foreach(MonoBehaviour panel in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()) {
				if((panel is MenuPanel || panel is MenuBar || panel is SharePreview || panel is TutorialInput) && shown(panel.transform)) open.Add(path(panel.transform));
			}
			if(GameObject.Find(Level.ROOT + "/MainMenu/PauseMenuPanel") != null) open.Add("MainMenu/PauseMenuPanel");
			result.AppendLine("open: " + string.Join(", ", open));

			PlayerController player = DoodleRace.instance.player;
			string world = string.Empty;
			foreach(Transform environment in DoodleRace.instance.environment.transform) {
				if(environment.gameObject.activeSelf) world = environment.name;
			}
			result.AppendLine(string.Format(CultureInfo.InvariantCulture, "player: {0}{1}, speed {2:F1} km/h, distance {3:F2} km, cups {4}, vehicle {5} in {8}{6}, x {7:F1}",
				player.state, player.isAutomatic ? " (automatic)" : string.Empty, player.speedScore, player.distance / PlayerController.UNITS_PER_KM,
				SettingManager.instance.cups, SettingManager.instance.vehicle,
				player.booster == null ? string.Empty : ", booster " + player.booster.boostName + (player.booster.isCharged ? " (charged)" : string.Empty),
				player.transform.localPosition.x, world));

			// the road ahead: what lies in which lane, and how far ahead
			List<string> ahead = new List<string>();
			foreach(Transform obstacle in DoodleRace.instance.obstacleManager.transform) {
				float distance = player.transform.position.z - obstacle.position.z;
				if(obstacle.gameObject.activeInHierarchy && distance > -2 && distance < 100) {
					ahead.Add(string.Format(CultureInfo.InvariantCulture, "{0} x {1:F0} in {2:F0}", obstacle.name, obstacle.position.x, distance));
				}
			}
			if(ahead.Count > 0) result.AppendLine("ahead: " + string.Join(", ", ahead));

			MarketItemRenderer[] items = UnityEngine.Object.FindObjectsOfType<MarketItemRenderer>();
			Array.Sort(items, (a, b) => a.index.CompareTo(b.index));
			foreach(MarketItemRenderer item in items) {
				MarketVehicleRenderer vehicle = item as MarketVehicleRenderer;
				result.AppendLine("item " + item.index + ": " + (vehicle != null ? vehicle.vehicleName + (item.isAvailable ? "" : " (locked)") : "gift box") + (item.selected ? " (selected)" : ""));
			}

			List<string> buttons = new List<string>();
			foreach(Selectable selectable in UnityEngine.Object.FindObjectsOfType<Selectable>()) {
				if(selectable.interactable && shown(selectable.transform)) buttons.Add(path(selectable.transform));
			}
			result.AppendLine("buttons: " + string.Join(", ", buttons));

			foreach(Text text in UnityEngine.Object.FindObjectsOfType<Text>()) {
				if(text.enabled && text.text.Length > 0 && shown(text.transform)) result.AppendLine(path(text.transform) + ": " + text.text.Replace("\n", " / "));
			}
			return result.ToString();
		}

		/// <summary>
		/// A panel squeezed to no height shows nothing, though it is still active.
		/// </summary>
		static bool shown(Transform transform)
		{
			return transform.lossyScale.y != 0;
		}

		static string path(Transform transform)
		{
			string result = transform.name;
			for(Transform parent = transform.parent; parent != null && parent.name != Level.ROOT; parent = parent.parent) result = parent.name + "/" + result;
			return result;
		}
	}
}
