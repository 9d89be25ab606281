/*
 * Reads and writes values kept between runs through PlayerPrefs; a bool is stored as an int, 1 or
 * 0, under the same key an int would use.
 */
using UnityEngine;

namespace branoren {
	/// <summary>
	/// Values kept between runs, in the manner of ActionScript's SharedObject, stored in
	/// PlayerPrefs.
	/// </summary>
	public class SharedObject {

		public bool hasKey(string key) {
			return PlayerPrefs.HasKey(key);
		}

		public int getInt(string key, int defaultValue) {
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public bool getBool(string key, bool defaultValue) {
			// Any nonzero stored int reads as true: a key set to 5 with setInt gives true.
			return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
		}

		public string getString(string key, string defaultValue) {
			return PlayerPrefs.GetString(key, defaultValue);
		}

		public void setInt(string key, int value) {
			PlayerPrefs.SetInt(key, value);
		}

		public void setBool(string key, bool value) {
			PlayerPrefs.SetInt(key, value ? 1 : 0);
		}

		public void setString(string key, string value) {
			PlayerPrefs.SetString(key, value);
		}
	}
}
