// Stand-in for the Unity engine: the members only the host calls, kept together. // host
namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>
		/// Builds a level; Application.LoadLevel calls it after the old level is gone.
		/// </summary>
		public static System.Action<int> levelBuilder
		{
			get { return Engine.levelBuilder; }
			set { Engine.levelBuilder = value; }
		}

		public static bool quitRequested { get { return Engine.quitRequested; } }

		public static void runFrame(float deltaTime) { Engine.runFrame(deltaTime); }

		/// <summary>
		/// Makes a blank placeholder prefab loadable with Resources.Load. Build it under an inactive
		/// root, so nothing of it wakes; it stays an asset, outside the scene.
		/// </summary>
		public static void registerPrefab(string path, GameObject root)
		{
			root.isAsset = true;
			root.setActiveSilently(true);
			Resources.prefabs[path] = root;
		}

		public static void setScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static void setPlatform(RuntimePlatform platform) { Application.platform = platform; }
		public static void setSystemLanguage(SystemLanguage language) { Application.systemLanguage = language; }
		public static void setPersistentDataPath(string path) { Application.persistentDataPath = path; }

		public static void touch(float x, float y)
		{
			Input.fingerDown = true;
			Input.fingerPosition = new Vector2(x, y);
		}

		public static void release() { Input.fingerDown = false; }

		public static void pressKey(KeyCode key) { Input.keyDown = key; }

		public static void applicationPause(bool pause) { Engine.applicationPause(pause); }

		public static void shutdown() { Engine.shutdown(); }
	}
}
