/*
 * Holds a fixed table from quest name to a quest kind and goal, and turns names into Quest
 * objects. create looks up a name and builds a quest that starts with no progress. restore goes
 * through create and then copies the saved progress into the new quest, so a saved quest comes
 * back with the kind and goal the table gives now and only its progress taken from the save.
 */
using System.Collections.Generic;

namespace doodleRace {
	/// <summary>
	/// The quests by name: one for each vehicle of the market, named after it plus "Quest".
	/// </summary>
	public static class QuestFactory {

		/// <summary>
		/// The unit of each goal follows its kind. Distance is in kilometres: BusQuest's 3 is met
		/// at 1500 road units, at 500 units a km. Speed is compared with the converted top speed.
		/// Cups adds each bonus's multiplier. The other kinds count one per thing met.
		/// </summary>
		private static readonly Dictionary<string, KeyValuePair<Quest.Kind, float>> _quests = new Dictionary<string, KeyValuePair<Quest.Kind, float>>() {
			{ "FormulaOneQuest",		new KeyValuePair<Quest.Kind, float>(Quest.Kind.Cups, 5) },
			{ "BuggyQuest",				new KeyValuePair<Quest.Kind, float>(Quest.Kind.Cups, 30) },
			{ "WreckerQuest",			new KeyValuePair<Quest.Kind, float>(Quest.Kind.Concretes, 5) },
			{ "BabyCarQuest",			new KeyValuePair<Quest.Kind, float>(Quest.Kind.Barriers, 10) },
			{ "PoliceQuest",			new KeyValuePair<Quest.Kind, float>(Quest.Kind.Speed, 90) },
			{ "BathroomDuckQuest",		new KeyValuePair<Quest.Kind, float>(Quest.Kind.Cups, 40) },
			{ "GarbageTruckQuest",		new KeyValuePair<Quest.Kind, float>(Quest.Kind.Concretes, 8) },
			{ "BugCarQuest",			new KeyValuePair<Quest.Kind, float>(Quest.Kind.PowerUps, 3) },
			{ "FormulaTwoQuest",		new KeyValuePair<Quest.Kind, float>(Quest.Kind.PitStops, 3) },
			{ "TrojanHorseQuest",		new KeyValuePair<Quest.Kind, float>(Quest.Kind.Boosters, 4) },
			{ "BusQuest",				new KeyValuePair<Quest.Kind, float>(Quest.Kind.Distance, 3) },
			{ "MotorcycleQuest",		new KeyValuePair<Quest.Kind, float>(Quest.Kind.Speed, 100) },
			{ "LorryQuest",				new KeyValuePair<Quest.Kind, float>(Quest.Kind.Concretes, 10) },
			{ "HandcartQuest",			new KeyValuePair<Quest.Kind, float>(Quest.Kind.Barriers, 12) },
			{ "TractorQuest",			new KeyValuePair<Quest.Kind, float>(Quest.Kind.Boosters, 5) },
			{ "SidecarQuest",			new KeyValuePair<Quest.Kind, float>(Quest.Kind.PowerUps, 4) },
			{ "YachtQuest",				new KeyValuePair<Quest.Kind, float>(Quest.Kind.Cups, 50) },
			{ "CartQuest",				new KeyValuePair<Quest.Kind, float>(Quest.Kind.PitStops, 4) },
			{ "MoonRoverQuest",			new KeyValuePair<Quest.Kind, float>(Quest.Kind.Distance, 4) },
			{ "FlyingSaucerQuest",		new KeyValuePair<Quest.Kind, float>(Quest.Kind.Boosters, 6) },
			{ "HarvesterQuest",			new KeyValuePair<Quest.Kind, float>(Quest.Kind.Barriers, 15) },
			{ "FormulaRetroQuest",		new KeyValuePair<Quest.Kind, float>(Quest.Kind.PitStops, 5) },
			{ "TruckQuest",				new KeyValuePair<Quest.Kind, float>(Quest.Kind.Concretes, 12) },
			{ "RomanticJacuzzyQuest",	new KeyValuePair<Quest.Kind, float>(Quest.Kind.Cups, 60) },
			{ "ChopperQuest",			new KeyValuePair<Quest.Kind, float>(Quest.Kind.Speed, 110) },
			{ "MoonBuggyQuest",			new KeyValuePair<Quest.Kind, float>(Quest.Kind.PowerUps, 5) },
			{ "BobsleighQuest",			new KeyValuePair<Quest.Kind, float>(Quest.Kind.Distance, 5) },
			{ "DriverlessCarQuest",		new KeyValuePair<Quest.Kind, float>(Quest.Kind.Barriers, 20) },
			{ "SnowScooterQuest",		new KeyValuePair<Quest.Kind, float>(Quest.Kind.Speed, 120) },
			{ "CarriageQuest",			new KeyValuePair<Quest.Kind, float>(Quest.Kind.Cups, 80) },
		};

		/// <summary>
		/// A new quest, or null for a name with no quest.
		/// </summary>
		public static Quest create(string name) {
			KeyValuePair<Quest.Kind, float> quest;
			// Lookup is exact and case-sensitive. A null name makes the dictionary throw rather
			// than reach the error branch.
			if(!_quests.TryGetValue(name, out quest)) {
				Console.error("QuestFactory: no quest named '" + name + "'.");
				return null;
			}
			// Every call builds a separate Quest with progress zero, so callers never share
			// progress through this table.
			return new Quest(name, quest.Key, quest.Value);
		}

		/// <summary>
		/// Rebuilds a saved quest from its name and the string ToXMLString gave.
		/// </summary>
		public static Quest restore(string name, string data) {
			// An unknown name yields null here, so the saved data is never parsed for it.
			Quest quest = create(name);
			if(quest != null) {
				// Overwrites the zero progress with the saved attribute. Data that is not
				// well-formed XML makes the parse throw.
				quest.restoreProgress(data);
			}
			return quest;
		}
	}
}
