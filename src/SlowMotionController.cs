using UnityEngine;
using branoren;

namespace doodleRace
{
	/// <summary>
	/// After a crash time slows down at once, then eases back to normal over a few real seconds.
	/// </summary>
	public class SlowMotionController : MonoBehaviour
	{
		[Tooltip("Time scale right after the crash.")]
		public float slowTimeScale = 0.2f;
		[Tooltip("Real seconds until time runs normally again.")]
		public float duration = 2.5f;
		
		// -1 while idle, else the progress back to normal time from 0 to 1
		private float _progress = -1;
		
		public void activate()
		{
			_progress = 0;
			Time.timeScale = slowTimeScale;
		}
		
		public void Update()
		{
			if(_progress < 0) return;
			
			_progress = Mathf.Clamp01(_progress + Time.unscaledDeltaTime / duration);
			Time.timeScale = Mathf.Lerp(slowTimeScale, 1, LerpEase.easeInOut(_progress));
			
			if(_progress == 1) _progress = -1;
		}
	}
}
