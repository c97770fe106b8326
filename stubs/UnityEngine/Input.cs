// Stand-in for Unity's UnityEngine.Input, Touch and TouchPhase: the touch screen. There is no
// device; the runner's Click makes one touch (and the mouse button) go down in one frame and
// up in the next, at the screen centre.
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static bool Down { get { return Engine.clickStage == 1; } }
		static bool Up { get { return Engine.clickStage == 2; } }

		public static Vector3 mousePosition { get { return Engine.PointerPosition; } }

		public static bool GetMouseButtonDown(int button) { return button == 0 && Down; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && Up; }

		/// <summary>Held from the down frame up to (not including) the up frame.</summary>
		public static bool GetMouseButton(int button) { return button == 0 && Down; }

		public static int touchCount { get { return Down || Up ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (index != 0 || touchCount == 0) throw new System.ArgumentException("Index out of bounds.");
			return new Touch { fingerId = 0, position = Engine.PointerPosition, phase = Down ? TouchPhase.Began : TouchPhase.Ended };
		}
	}
}
