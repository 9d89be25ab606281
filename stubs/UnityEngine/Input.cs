// Stand-in for the Unity engine: Input. One finger (also seen as mouse button 0) and key presses,
// set by the host.
namespace UnityEngine
{
	public enum KeyCode { None, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static bool fingerDown;
		internal static Vector2 fingerPosition;
		internal static TouchPhase fingerPhase = TouchPhase.Ended;
		internal static bool fingerSeen;
		internal static KeyCode keyDown;

		public static int touchCount { get { return fingerSeen ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			return new Touch() { fingerId = 0, position = fingerPosition, phase = fingerPhase };
		}

		public static Vector3 mousePosition { get { return fingerPosition; } }

		public static bool GetMouseButton(int button)
		{
			return button == 0 && fingerDown;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && fingerDown && fingerPhase == TouchPhase.Began;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return key == keyDown;
		}

		// The finger's phase for the frame about to run: Began, then Stationary while held, Ended
		// for one frame after release.
		internal static void advance()
		{
			if(fingerDown) {
				fingerPhase = fingerSeen ? TouchPhase.Stationary : TouchPhase.Began;
				fingerSeen = true;
			} else if(fingerSeen) {
				fingerSeen = fingerPhase != TouchPhase.Ended;
				fingerPhase = TouchPhase.Ended;
			}
		}
	}
}
