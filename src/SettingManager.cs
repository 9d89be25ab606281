/*
 * Keeps the game's settings and progress in one lazily created instance and saves them as
 * key-value pairs through the SharedObject helpers. init loads saved values with restore; on first
 * run it sets defaults from the platform and language and writes them at once. flush writes every
 * field back, but does nothing until init has run. The class also tracks owned vehicles, the
 * current quest and a schedule of free gifts whose wait grows with each gift collected.
 */
using branoren;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace doodleRace {
	public class SettingManager : SharedObject {

		public string version = "1.0";

		public int cups;
		public int gameSessionOverall;
		public bool isReminderEnabled;
		public Quest quest;
		public string vehicle = "FormulaOne";

		/// <summary>
		/// Starts with the first vehicle; flush joins the list with commas and restore splits it
		/// back.
		/// </summary>
		private List<string> _vehicleList = new List<string>() { "FormulaOne" };
		private string _lastAddedVehicle = string.Empty;

		/// <summary>
		/// Index into _freeGifts. getGift advances it and stops at the last entry, which then
		/// repeats.
		/// </summary>
		private int _freeGiftIndex;
		private readonly FreeGiftData[] _freeGifts = {
			new FreeGiftData(0, 115, 15),			// 00:00, 100-130
			new FreeGiftData(3 * 60, 95, 15),		// 00:03:00, 80-110
			new FreeGiftData(6 * 60, 75, 20),		// 00:06:00, 55-95
			new FreeGiftData(5 * 60 * 6, 65, 20),	// 00:30:00, 45-85
			new FreeGiftData(10 * 60 * 6, 55, 20),	// 01:00:00, 35-75
			new FreeGiftData(30 * 60 * 6, 45, 20),	// 03:00:00, 25-65
			new FreeGiftData(60 * 60 * 6, 45, 20),	// 06:00:00, 25-65
		};
		/// <summary>
		/// Time of the last collected gift, which getGiftDelaySec measures from.
		/// </summary>
		private DateTime _giftCollectedDateTime = DateTime.Now;

		public string locale = "_en-us";
		public bool gameRated;
		public bool fxEnabled = true;
		public bool musicEnabled = true;
		public bool soundEnabled = true;
		public bool tutorialEnabled = true;
		public bool conserveBatteryEnabled = false;
		public bool isGamePlaying = false;
		public bool isInitialized = false;
		public int gameSessionCount = 0;

// ---------------------------------------------------------------------

		private SettingManager() {}

		private static SettingManager _instance = null;

		public static SettingManager instance {
			get {
				if(_instance == null) {
					// Created on first access; the constructor is private, so this is the only
					// instance.
					_instance = new SettingManager();
				}
				return _instance;
			}
		}

// ---------------------------------------------------------------------

		public void questTrigger(object pointer) {
			if(quest != null) {
				quest.trigger(pointer);
			}
		}

// ---------------------------------------------------------------------

		public int vehicleCount {
			get {
				return _vehicleList.Count;
			}
		}

		public string lastAddedVehicle {
			get {
				return _lastAddedVehicle;
			}
		}

		/// <summary>
		/// Duplicates are ignored and leave lastAddedVehicle unchanged.
		/// </summary>
		public void addVehicle(string name) {
			if(_vehicleList.Contains(name) == false) {
				_lastAddedVehicle = name;
				_vehicleList.Add(name);
			}
		}

		public bool isVehicleAvailable(string name) {
			return _vehicleList.Contains(name);
		}

// ---------------------------------------------------------------------

		public int getGiftIndex() {
			return _freeGiftIndex;
		}

		/// <summary>
		/// Returns the current step's amount plus a random offset rounded to a multiple of 5, then
		/// moves to the next step. Random.Range with ints excludes the maximum, so a dispersion of
		/// 15 gives -15 to 14. An offset of 12 becomes 2.4, which rounds to 2, so 10 is added and
		/// 115 + 10 = 125.
		/// </summary>
		public int getGift() {
			FreeGiftData freeGiftData = _freeGifts[_freeGiftIndex];

			_giftCollectedDateTime = System.DateTime.Now;

			if(_freeGiftIndex < _freeGifts.Length - 1) {
				_freeGiftIndex++;
			}
			float randomAmount = UnityEngine.Random.Range(-freeGiftData.dispersion, freeGiftData.dispersion);
			randomAmount = Mathf.Round(randomAmount / 5) * 5;

			return freeGiftData.amount + (int)randomAmount;
		}

		public int getAdsReward() {
			return 15;
		}

		public int getQuestReward() {
			// Collecting the reward clears the quest, so questTrigger stops forwarding hits.
			quest = null;

			// The int range is -10 to 9, rounded to steps of 5: 7 gives 1.4, which rounds to 1, so
			// 5 is added and the reward is 25.
			float randomAmount = UnityEngine.Random.Range(-10, 10);
			randomAmount = Mathf.Round(randomAmount / 5) * 5;

			return 20 + (int)randomAmount;
		}

// ---------------------------------------------------------------------

		/// <summary>
		/// Returns remaining seconds before free gift,
		/// 0 if delay passed, -1 if wrong calculation.
		/// </summary>
		public int getGiftDelaySec() {

			DateTime dateTime = System.DateTime.Now;

			TimeSpan timeSpan  = dateTime.Subtract(_giftCollectedDateTime);

			int diffSeconds = (int)timeSpan.TotalSeconds;
			if(diffSeconds < 0) {
				// something has went wrong with calculation
				return -1;
			}

			FreeGiftData freeGiftData = _freeGifts[_freeGiftIndex];
			// For example, a delay of 180 with 100 seconds elapsed returns 80, and 200 seconds
			// elapsed returns 0.
			if(freeGiftData.delaySec <= diffSeconds) {
				// game has been suspended too long
				return 0;
			}
			// free gift delay has not elapsed yet
			return freeGiftData.delaySec - diffSeconds;
		}

		public bool hasGiftReminder() {
			// True from the fourth gift step on, where each wait is half an hour or more.
			return _freeGiftIndex >= 3;
		}

// ---------------------------------------------------------------------

		public void flush() {
			if(isInitialized == false) {
				return;
			}

			// setup values
			setString("version", version);
			setInt("cups", cups);
			setInt("game_sessions", gameSessionOverall);
			setBool("reminder_enabled", isReminderEnabled);
			if(quest != null) {
				setString("quest_name", quest.name);
				setString("quest_data", quest.ToXMLString());
			} else {
				setString("quest_name", string.Empty);
				setString("quest_data", string.Empty);
			}
			setString("vehicle", vehicle);
			string vehicles = string.Join(",", _vehicleList.ToArray());
			setString("vehicles", vehicles);
			setInt("free_gift_index", _freeGiftIndex);
			// Stored in the round-trip format, which DateTime.Parse reads in every culture.
			setString("free_gift_collected_time", _giftCollectedDateTime.ToString("o"));
			setString("locale", locale);
			setBool("game_rated", gameRated);
			setBool("fx", fxEnabled);
			setBool("music", musicEnabled);
			setBool("sound", soundEnabled);
			setBool("tutorial", tutorialEnabled);
			setBool("battery", conserveBatteryEnabled);
		}

		public void init(string bundleVersion = "1.0.0") {
			// Runs only once; later calls keep the values already loaded.
			if(isInitialized) {
				return;
			}

			this.version = bundleVersion;

			// The version key marks that settings were saved before.
			if(hasKey("version") == false) {
				initDefaults();
				// This is set before flush because flush returns early while uninitialized, so the
				// defaults are written on first run.
				isInitialized = true;
				flush();
			} else {
				restore();
			}

			isInitialized = true;
		}

		private void initDefaults() {
			SystemLanguage language = Application.systemLanguage;

			// Effects default to off on Android and to on elsewhere.
			fxEnabled = !(Application.platform == RuntimePlatform.Android);

			if(language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional) {
				locale = "_zh-cn";
			}
			else if(language == SystemLanguage.German) {
				locale = "_de";
			} else if(language == SystemLanguage.French) {
				locale = "_fr";
			} else if(language == SystemLanguage.Italian) {
				locale = "_it";
			} else if(language == SystemLanguage.Russian) {
				locale = "_ru";
			} else if(language == SystemLanguage.Ukrainian) {
				locale = "_uk";
			} else {
				locale = "_en-us";
			}

			Console.trace("language: " + language.ToString() + ", locale: " + locale);
		}

		private void restore() {
			// Each getter takes a default that is used when its key is missing.
			cups = getInt("cups", 0);
			gameSessionOverall = getInt("game_sessions", 0);
			isReminderEnabled = getBool("reminder_enabled", false);

			string questName = getString("quest_name", string.Empty);
			string questData = getString("quest_data", string.Empty);
			if(questName != string.Empty) {
				quest = QuestFactory.restore(questName, questData);
			}

			vehicle = getString("vehicle", "FormulaOne");
			string vehicles = getString("vehicles", "FormulaOne");
			_vehicleList = new List<string>(vehicles.Split(','));

			_freeGiftIndex = getInt("free_gift_index", 0);
			DateTime dateTime = System.DateTime.Now;
			// Without a saved time, this falls back to now, so the gift wait counts from this
			// launch.
			string giftCollectedTime = getString("free_gift_collected_time", dateTime.ToString());
			_giftCollectedDateTime = DateTime.Parse(giftCollectedTime);

			locale = getString("locale", "_en-us");
			gameRated = getBool("game_rated", false);
			fxEnabled = getBool("fx", true);
			musicEnabled = getBool("music", true);
			soundEnabled = getBool("sound", true);
			tutorialEnabled = getBool("tutorial", true);
			conserveBatteryEnabled = getBool("battery", false);
		}
	}
}
