// Stand-in for the Unity engine: touches, mouse and keys, read from what Host queued for the current frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		A = 97, B = 98, H = 104, L = 108, M = 109, P = 112, R = 114, X = 120, Y = 121,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Menu = 319,
		JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333,
	}

	// One frame of input: at most one touch (mirrored on mouse button 0, as Unity does on a
	// phone) and the keys held, pressed and released in that frame.
	internal sealed class InputFrame
	{
		public Touch? touch;
		public string typed = "";
		public HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
	}

	public static class Input
	{
		internal static InputFrame current = new InputFrame();
		static Vector2 lastPosition;

		internal static void Set(InputFrame f)
		{
			current = f ?? new InputFrame();
			if (current.touch.HasValue) lastPosition = current.touch.Value.position;
		}

		public static int touchCount => current.touch.HasValue ? 1 : 0;
		public static Touch GetTouch(int index)
		{
			if (index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
			return current.touch.Value;
		}

		public static Vector3 mousePosition => new Vector3(lastPosition.x, lastPosition.y, 0);
		static bool Phase(int button, params TouchPhase[] phases) => button == 0 && current.touch.HasValue && phases.Contains(current.touch.Value.phase);
		public static bool GetMouseButtonDown(int button) => Phase(button, TouchPhase.Began);
		public static bool GetMouseButton(int button) => Phase(button, TouchPhase.Began, TouchPhase.Moved, TouchPhase.Stationary);
		public static bool GetMouseButtonUp(int button) => Phase(button, TouchPhase.Ended, TouchPhase.Canceled);

		public static bool GetKey(KeyCode key) => current.held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => current.down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => current.up.Contains(key);
		// As in Unity, a Backspace pressed this frame comes as '\b'.
		public static string inputString => current.typed + (current.down.Contains(KeyCode.Backspace) ? "\b" : "");

		// Axes read the arrow keys: a name ending in X (or "Horizontal") is left/right, else up/down.
		public static float GetAxisRaw(string axisName)
		{
			bool horizontal = axisName.EndsWith("X") || axisName == "Horizontal";
			KeyCode minus = horizontal ? KeyCode.LeftArrow : KeyCode.DownArrow, plus = horizontal ? KeyCode.RightArrow : KeyCode.UpArrow;
			return (GetKey(plus) ? 1f : 0f) - (GetKey(minus) ? 1f : 0f);
		}
	}
}
