using System.Collections.Generic;
using UnityEngine;

namespace branoren {
	/// <summary>
	/// The strings of the current locale, loaded from the text asset "Locale/strings" + locale,
	/// one key=value a line.
	/// </summary>
	public static class LocaleManager {

		private static string _locale = string.Empty;
		private static readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

		public static string locale {
			get {
				return _locale;
			}
			set {
				TextAsset textAsset = Resources.Load("Locale/strings" + value) as TextAsset;
				if(textAsset == null) {
					Console.error("LocaleManager: no strings for locale '" + value + "'.");
					return;
				}

				_locale = value;
				_strings.Clear();

				foreach(string line in textAsset.text.Split('\n')) {
					int separator = line.IndexOf('=');
					if(separator > 0) {
						_strings[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r').Replace("\\n", "\n");
					}
				}
			}
		}

		/// <summary>
		/// A key with no string gives the key itself, so a missing text shows as its key.
		/// </summary>
		public static string getString(string key) {
			string value;
			return _strings.TryGetValue(key, out value) ? value : key;
		}
	}
}
