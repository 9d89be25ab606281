// Stand-in for the Unity engine: PlayerPrefs, kept in a file under Application.persistentDataPath
// and written on every change, so settings survive a restart.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> _values;
		static string _path;

		static Dictionary<string, string> values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if(_values == null || _path != path) {
					_path = path;
					_values = new Dictionary<string, string>();
					if(File.Exists(path)) {
						foreach(string line in File.ReadAllLines(path, Encoding.UTF8)) {
							int separator = line.IndexOf('=');
							if(separator > 0) _values[line.Substring(0, separator)] = unescape(line.Substring(separator + 1));
						}
					}
				}
				return _values;
			}
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			string value;
			// Values share one string store, so GetInt also parses a key that was set with
			// SetString, whereas Unity gives the default for a key stored as another type.
			return values.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) { set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { set(key, value ?? string.Empty); }

		static void set(string key, string value)
		{
			values[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			StringBuilder text = new StringBuilder();
			foreach(KeyValuePair<string, string> pair in _values) text.Append(pair.Key).Append('=').Append(escape(pair.Value)).Append('\n');
			File.WriteAllText(_path, text.ToString(), Encoding.UTF8);
		}

		static string escape(string value) { return value.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string unescape(string value)
		{
			StringBuilder result = new StringBuilder();
			for(int i = 0; i < value.Length; i++) {
				char c = value[i];
				if(c == '\\' && i + 1 < value.Length) {
					char next = value[++i];
					result.Append(next == 'n' ? '\n' : (next == 'r' ? '\r' : next));
				} else {
					result.Append(c);
				}
			}
			return result.ToString();
		}
	}
}
