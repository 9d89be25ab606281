// Stand-in for the Unity engine: audio. Nothing sounds; sources only keep their state.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class AudioListener
	{
		public static bool pause;
		public static float volume = 1;
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		/// <summary>
		/// The snapshot the mixer last moved to. // host
		/// </summary>
		public static AudioMixerSnapshot current { get; private set; }

		public void TransitionTo(float timeToReach) { current = this; }
	}
}
