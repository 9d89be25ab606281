// Stand-in for the Unity engine: Application. Platform, language and data folder come from the
// host; OpenURL and Quit are reported to it.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, French, German, Italian, Russian, Ukrainian, Unknown }

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
		public static string persistentDataPath { get; internal set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "data");
		public static int targetFrameRate { get; set; } = -1;

		public static void LoadLevel(int index)
		{
			Engine.levelToLoad = index;
		}

		public static void OpenURL(string url)
		{
			System.Console.WriteLine("[application] open URL: " + url);
		}

		public static void Quit()
		{
			System.Console.WriteLine("[application] quit");
			Engine.quitRequested = true;
		}
	}
}
