// Stand-in for the Unity engine: Resources. Text assets come from the Resources folder of the
// build output, prefabs from what the host registered.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static Object Load(string path)
		{
			GameObject prefab;
			if(prefabs.TryGetValue(path, out prefab)) return prefab;

			string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", path + ".txt");
			if(File.Exists(file)) return new TextAsset() { name = Path.GetFileName(path), text = File.ReadAllText(file) };

			return null;
		}
	}
}
