// Stand-in for the Unity engine's API: Input.
using System.Collections.Generic;

namespace UnityEngine
{
	// Fed by PlayerLoop.SetKey/SetMouseButton/SetAxis; the mouse stays at the origin. A key is "down"
	// (or "up") in the one frame that follows the change of its state.
	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_LastFrame = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		internal static readonly bool[] s_Mouse = new bool[3];
		private static readonly bool[] s_MouseLastFrame = new bool[3];
		private static readonly bool[] s_MouseDown = new bool[3];
		private static readonly bool[] s_MouseUp = new bool[3];
		internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

		internal static void BeginFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
			foreach (KeyCode k in s_Held)
				if (!s_LastFrame.Contains(k)) s_Down.Add(k);
			foreach (KeyCode k in s_LastFrame)
				if (!s_Held.Contains(k)) s_Up.Add(k);
			s_LastFrame.Clear();
			s_LastFrame.UnionWith(s_Held);
			for (int i = 0; i < s_Mouse.Length; i++)
			{
				s_MouseDown[i] = s_Mouse[i] && !s_MouseLastFrame[i];
				s_MouseUp[i] = !s_Mouse[i] && s_MouseLastFrame[i];
				s_MouseLastFrame[i] = s_Mouse[i];
			}
		}

		internal static void Clear()
		{
			s_Held.Clear();
			s_LastFrame.Clear();
			s_Down.Clear();
			s_Up.Clear();
			for (int i = 0; i < s_Mouse.Length; i++) s_Mouse[i] = s_MouseLastFrame[i] = s_MouseDown[i] = s_MouseUp[i] = false;
			s_Axes.Clear();
		}

		public static bool GetKey(KeyCode key)
		{
			return s_Held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_Down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_Up.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return button >= 0 && button < s_Mouse.Length && s_Mouse[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button >= 0 && button < s_Mouse.Length && s_MouseDown[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button >= 0 && button < s_Mouse.Length && s_MouseUp[button];
		}

		public static float GetAxis(string axisName)
		{
			return GetAxisRaw(axisName);
		}

		// The engine's default input settings bind "Horizontal" to A/D and the left/right arrows, "Vertical"
		// to S/W and the down/up arrows; a value given by SetAxis wins while it is not zero.
		public static float GetAxisRaw(string axisName)
		{
			float v;
			if (s_Axes.TryGetValue(axisName, out v) && v != 0f) return v;
			if (axisName == "Horizontal") return KeyAxis(KeyCode.A, KeyCode.LeftArrow, KeyCode.D, KeyCode.RightArrow);
			if (axisName == "Vertical") return KeyAxis(KeyCode.S, KeyCode.DownArrow, KeyCode.W, KeyCode.UpArrow);
			return 0f;
		}

		private static float KeyAxis(KeyCode negative, KeyCode negative2, KeyCode positive, KeyCode positive2)
		{
			return (GetKey(positive) || GetKey(positive2) ? 1f : 0f) - (GetKey(negative) || GetKey(negative2) ? 1f : 0f);
		}

		// The engine's default input settings bind "Jump" to the space bar.
		public static bool GetButton(string buttonName)
		{
			return buttonName == "Jump" ? s_Held.Contains(KeyCode.Space) : GetAxisRaw(buttonName) != 0f;
		}

		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static bool anyKeyDown
		{
			get { return s_Down.Count > 0 || s_MouseDown[0] || s_MouseDown[1] || s_MouseDown[2]; }
		}
	}
}
