// Stand-in for Unity's engine (Input, KeyCode, Touch), written for this project; not Unity's code.
// The host sets the input with the setters below; it lasts one frame (mousePosition stays).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
		static readonly bool[] mDown = new bool[3], mHeld = new bool[3], mUp = new bool[3];
		static Touch[] touchList = new Touch[0];

		public static Vector3 mousePosition { get; set; }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && mDown[button]; }
		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && mHeld[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && mUp[button]; }
		// No mouse moves here.
		public static float GetAxis(string axisName) { return 0f; }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static Touch GetTouch(int index) { return touchList[index]; }

		// ---- host setters (one frame) ----
		public static void PressKey(KeyCode key) { down.Add(key); held.Add(key); }
		public static void Click(int button) { mDown[button] = true; mHeld[button] = true; }
		public static void Release(int button) { mUp[button] = true; }
		public static void SetTouches(params Touch[] touches) { touchList = touches ?? new Touch[0]; }

		internal static void EndFrame()
		{
			// Held keys and buttons are cleared each frame too, so GetKey and GetMouseButton stay
			// true only for the frame they were set in, unlike Unity, where they last until
			// release.
			down.Clear(); held.Clear();
			for (int i = 0; i < 3; i++) mDown[i] = mHeld[i] = mUp[i] = false;
			touchList = new Touch[0];
		}

		internal static void Reset() { EndFrame(); mousePosition = Vector3.zero; }
	}
}
