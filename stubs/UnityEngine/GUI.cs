// Stand-in for the Unity engine: the immediate-mode GUI (OnGUI); buttons answer the queued touch, text fields the queued typing.
namespace UnityEngine
{
	public sealed class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public sealed class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public float fixedHeight;
		public RectOffset margin = new RectOffset();
		public Font font;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(string styleName) { }
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { GUI.scale = scale; GUI.pivot = pivotPoint; }
		// The clipboard of this machine-less device: what the game copied, kept in memory.
		public static string systemCopyBuffer = string.Empty;
	}

	public static class GUI
	{
		public static Color contentColor = Color.white;
		internal static Vector2 scale = new Vector2(1, 1), pivot;

		// The touch in GUI space: origin top-left, through the current scale.
		static bool Touched(Rect r, TouchPhase phase)
		{
			if (Input.touchCount == 0 || Input.GetTouch(0).phase != phase) return false;
			Vector2 p = Input.GetTouch(0).position;
			Vector2 g = new Vector2((p.x - pivot.x) / scale.x + pivot.x, (Screen.height - p.y - pivot.y) / scale.y + pivot.y);
			return r.Contains(g);
		}

		public static bool Button(Rect position, string text) => Touched(position, TouchPhase.Ended);

		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			text = text ?? "";
			foreach (char c in Input.inputString) text = c != '\b' ? text + c : text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
			return text.Length > maxLength ? text.Substring(0, maxLength) : text;
		}
	}
}
