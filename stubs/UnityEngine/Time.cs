// Stand-in for the Unity engine: Time, advanced by the frame loop (Engine.runFrame).
namespace UnityEngine
{
	public static class Time
	{
		static float _timeScale = 1;

		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value < 0 ? 0 : value; }
		}
	}
}
