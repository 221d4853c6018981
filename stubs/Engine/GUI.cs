// Stand-in for Unity's engine (immediate-mode GUI), written for this project; not Unity's code.
// Nothing is drawn: GUI.Drawn keeps this frame's labels and toggles for the host to show.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		// What OnGUI drew this frame: label texts, and toggles as "[x] text" / "[ ] text". Cleared before OnGUI.
		public static readonly List<string> Drawn = new List<string>();
		// When set, the next GUI.Toggle returns this value (a click on it), then it clears.
		public static bool? NextToggle;

		public static void Label(Rect position, string text) { Drawn.Add(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Drawn.Add(text); }
		public static bool Toggle(Rect position, bool value, string text)
		{
			if (NextToggle.HasValue) { value = NextToggle.Value; NextToggle = null; }
			Drawn.Add((value ? "[x] " : "[ ] ") + text);
			return value;
		}

		internal static void Reset() { Drawn.Clear(); NextToggle = null; }
	}
}
