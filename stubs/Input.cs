// Stands in for UnityEngine.Input and Touch: the host's pointer is both the mouse (button 0) and touch finger 0.
namespace UnityEngine
{
	public static class Input
	{
		static Vector3 pointer;
		static Vector2 lastPosition;
		static bool pendingDown, pendingUp, moved, held, buttonDown, buttonUp;
		static Touch[] current = new Touch[0];

		public static Vector3 mousePosition { get { return pointer; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }

		public static bool GetMouseButton(int button) { return button == 0 && held && !buttonUp; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && buttonDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && buttonUp; }

		// change: 1 pressed, 0 moved, -1 released.
		internal static void Pointer(float x, float y, int change)
		{
			pointer = new Vector3(x, y, 0f);
			if (change > 0) pendingDown = true;
			else if (change < 0) pendingUp = true;
			else moved = true;
		}

		// The state scripts see this frame, from the pointer's changes since the last one. A press and a release
		// between the same two frames are seen in two frames.
		internal static void NextFrame()
		{
			Vector2 position = new Vector2(pointer.x, pointer.y);
			Vector2 delta = new Vector2(position.x - lastPosition.x, position.y - lastPosition.y);
			if (buttonUp) held = false;
			buttonDown = buttonUp = false;
			TouchPhase phase = moved ? TouchPhase.Moved : TouchPhase.Stationary;
			if (pendingDown && !held)
			{
				pendingDown = false;
				held = buttonDown = true;
				phase = TouchPhase.Began;
				delta = new Vector2(0f, 0f);
			}
			else if (held && pendingUp)
			{
				pendingUp = false;
				buttonUp = true;
				phase = TouchPhase.Ended;
			}
			if (!held) pendingUp = false;
			moved = false;
			lastPosition = position;
			current = held ? new Touch[] { new Touch { position = position, deltaPosition = delta, phase = phase } } : new Touch[0];
		}

		internal static void Reset()
		{
			pointer = Vector3.zero;
			lastPosition = new Vector2(0f, 0f);
			pendingDown = pendingUp = moved = held = buttonDown = buttonUp = false;
			current = new Touch[0];
		}
	}

	public struct Touch
	{
		public int fingerId { get; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
}
