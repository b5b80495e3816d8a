// Stand-in for the cInput asset: cInput, named buttons and axes bound to keys.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Each button has two key slots (1 = primary, 2 = secondary) holding KeyCode names ("W", "Mouse0",
/// "LeftShift"), "Mouse Wheel Up/Down", or gamepad names ("Pad A"), which never press here as there
/// is no gamepad. Keys are read from the engine's Input. Bindings are kept through the PrefsProxy.
/// </summary>
public static class cInput
{
	public enum InputType { Axis, GamePadButton, KeyMouse, PRESSED }

	/// <summary>The preference calls cInput stores its bindings with.</summary>
	public class PrefsProxy
	{
		public Func<string, int, int> GetInt;
		public Func<string, string, string> GetString;
		public Action<string, int> SetInt;
		public Action<string, string> SetString;
		public Func<string, bool> HasKey;
		public Action<string> DeleteKey;
	}

	private class Axis
	{
		public string Negative;
		public string Positive;
		public float Sensitivity;
		public float Gravity;
		public float Deadzone;
		public float Value;
	}

	// One preference holds every binding: "button=primary|secondary;button=...".
	private const string PrefsKey = "cInput_bindings";

	public static event Action<string, InputType> ButtonPressed;
	public static event Action<string> ButtonReleased;
	public static event Action GameControllersChange;

	public static float deadzone;
	public static bool allowDuplicates;
	// True from ChangeKey until the next key pressed is bound.
	public static bool scanning;
	// -1: no gamepad.
	public static int ActiveGamepad = -1;
	public static int GamepadCount { get { return 0; } }

	private static PrefsProxy prefs;
	private static cInputPoller poller;
	private static Dictionary<string, string[]> keys = new Dictionary<string, string[]>();
	private static Dictionary<string, string[]> defaults = new Dictionary<string, string[]>();
	private static Dictionary<string, string[]> saved = new Dictionary<string, string[]>();
	private static Dictionary<string, Axis> axes = new Dictionary<string, Axis>();
	// Keys held at ResetInputAxes (or just bound) read as up until they are released: key -> frame.
	private static Dictionary<string, int> suppressed = new Dictionary<string, int>();
	private static string scanButton;
	private static int scanSlot;
	private static bool scanArmed;
	private static float lastPollTime = -1f;

	/// <summary>Reads the stored bindings and starts the per-frame key polling.</summary>
	public static void Init(PrefsProxy proxy)
	{
		prefs = proxy;
		saved.Clear();
		if (prefs.HasKey(PrefsKey))
		{
			foreach (string entry in prefs.GetString(PrefsKey, string.Empty).Split(';'))
			{
				int eq = entry.IndexOf('=');
				if (eq <= 0)
					continue;
				string[] pair = entry.Substring(eq + 1).Split('|');
				if (pair.Length == 2)
					saved[entry.Substring(0, eq)] = pair;
			}
		}
		foreach (KeyValuePair<string, string[]> pair in saved)
		{
			if (keys.ContainsKey(pair.Key))
				keys[pair.Key] = (string[])pair.Value.Clone();
		}
		if (poller == null)
		{
			GameObject go = new GameObject("cInput");
			UnityEngine.Object.DontDestroyOnLoad(go);
			poller = go.AddComponent<cInputPoller>();
		}
	}

	/// <summary>Defines a button and its default keys; a stored binding of it wins.</summary>
	public static void SetKey(string name, string primary, string secondary)
	{
		defaults[name] = new string[] { primary ?? string.Empty, secondary ?? string.Empty };
		string[] stored;
		keys[name] = saved.TryGetValue(name, out stored) ? (string[])stored.Clone() : (string[])defaults[name].Clone();
	}

	/// <summary>An axis from two buttons: negative gives -1, positive +1. GetAxis moves toward that at
	/// sensitivity units a second and back to 0 at gravity units a second.</summary>
	public static void SetAxis(string name, string negative, string positive, float sensitivity = 3f, float gravity = 3f)
	{
		axes[name] = new Axis { Negative = negative, Positive = positive, Sensitivity = sensitivity, Gravity = gravity };
	}

	public static void SetAxisDeadzone(string name, float value)
	{
		Axis axis;
		if (axes.TryGetValue(name, out axis))
			axis.Deadzone = value;
	}

	/// <summary>The next key pressed (after all keys are up) goes to slot n of the button; Escape cancels.</summary>
	public static void ChangeKey(string name, int n)
	{
		if (!keys.ContainsKey(name) || n < 1 || n > 2)
			return;
		scanButton = name;
		scanSlot = n;
		scanArmed = false;
		scanning = true;
	}

	/// <summary>The key in slot n (1 or 2) of the button.</summary>
	public static string GetText(string name, int n)
	{
		string[] slots;
		if (n < 1 || n > 2 || !keys.TryGetValue(name, out slots))
			return string.Empty;
		return slots[n - 1];
	}

	/// <summary>Forgets the stored bindings: every button gets its default keys back.</summary>
	public static void Clear()
	{
		saved.Clear();
		if (prefs != null)
			prefs.DeleteKey(PrefsKey);
		foreach (KeyValuePair<string, string[]> pair in defaults)
			keys[pair.Key] = (string[])pair.Value.Clone();
		scanning = false;
	}

	/// <summary>Axes go to 0 and keys now held read as up until released.</summary>
	public static void ResetInputAxes()
	{
		foreach (Axis axis in axes.Values)
			axis.Value = 0f;
		foreach (string[] slots in keys.Values)
		{
			foreach (string key in slots)
			{
				if (RawKey(key, 0))
					suppressed[key] = Time.frameCount;
			}
		}
	}

	public static bool GetButton(string name) { return ButtonState(name, 0); }
	public static bool GetButtonDown(string name) { return ButtonState(name, 1); }
	public static bool GetButtonUp(string name) { return ButtonState(name, 2); }

	public static float GetAxisRaw(string name) { return AxisValue(name, true); }
	public static float GetAxis(string name) { return AxisValue(name, false); }

	// The axis's value now (raw) or as moved toward it; 0 inside the deadzone or for an unknown axis.
	private static float AxisValue(string name, bool raw)
	{
		Axis axis;
		if (!axes.TryGetValue(name, out axis))
			return 0f;
		float value = raw ? RawAxis(axis) : axis.Value;
		return (Mathf.Abs(value) <= axis.Deadzone) ? 0f : value;
	}

	// The force the gamepad motor was last started at; 0 once stopped.
	public static float RumbleForce { get; private set; }
	public static void RumbleStart(float force) { RumbleForce = force; }
	public static void RumbleStop() { RumbleForce = 0f; }

	public static string[] GetGameControllerNames()
	{
		return new string[0];
	}

	/// <summary>Once a frame: binds a key while scanning, moves the axes, raises the button events.</summary>
	internal static void Poll()
	{
		float now = Time.realtimeSinceStartup;
		// Real time, so axes still move while the game is paused.
		float dt = (lastPollTime < 0f) ? 0f : Mathf.Max(0f, now - lastPollTime);
		lastPollTime = now;

		foreach (Axis axis in axes.Values)
		{
			float target = RawAxis(axis);
			float rate = (target != 0f) ? axis.Sensitivity : axis.Gravity;
			float step = rate * dt;
			axis.Value = (Mathf.Abs(target - axis.Value) <= step) ? target : axis.Value + Mathf.Sign(target - axis.Value) * step;
		}

		if (scanning)
		{
			Scan();
			return;
		}

		foreach (string name in new List<string>(keys.Keys))
		{
			if (GetButtonDown(name) && ButtonPressed != null)
				ButtonPressed(name, InputType.KeyMouse);
			if (GetButtonUp(name) && ButtonReleased != null)
				ButtonReleased(name);
		}
	}

	private static void Scan()
	{
		// Escape ended the scan on the frame before; the flag stayed up through that frame, so the
		// game's own Escape handling saw the scan and did not leave the screen too.
		if (scanButton == null)
		{
			scanning = false;
			return;
		}
		string found = null;
		foreach (KeyCode code in Enum.GetValues(typeof(KeyCode)))
		{
			if (code != KeyCode.None && Input.GetKey(code))
			{
				found = code.ToString();
				break;
			}
		}
		for (int button = 0; found == null && button < 7; button++)
		{
			if (Input.GetMouseButton(button))
				found = "Mouse" + button;
		}
		if (found == null && RawKey("Mouse Wheel Up", 0))
			found = "Mouse Wheel Up";
		if (found == null && RawKey("Mouse Wheel Down", 0))
			found = "Mouse Wheel Down";

		// Waits for every key to be up first, so the click that started the scan is not bound.
		if (!scanArmed)
		{
			scanArmed = (found == null);
			return;
		}
		if (found == null)
			return;

		if (found == "Escape")
		{
			scanButton = null;
			return;
		}
		scanning = false;
		if (!allowDuplicates)
		{
			foreach (string[] slots in keys.Values)
			{
				for (int i = 0; i < slots.Length; i++)
				{
					if (slots[i] == found)
						slots[i] = string.Empty;
				}
			}
		}
		keys[scanButton][scanSlot - 1] = found;
		// The held key counts as pressed only once it is pressed again.
		suppressed[found] = Time.frameCount;
		SaveBindings();
	}

	private static void SaveBindings()
	{
		StringBuilder text = new StringBuilder();
		foreach (KeyValuePair<string, string[]> pair in keys)
		{
			if (text.Length > 0)
				text.Append(';');
			text.Append(pair.Key).Append('=').Append(pair.Value[0]).Append('|').Append(pair.Value[1]);
			saved[pair.Key] = (string[])pair.Value.Clone();
		}
		if (prefs != null)
			prefs.SetString(PrefsKey, text.ToString());
	}

	private static float RawAxis(Axis axis)
	{
		return (ButtonState(axis.Positive, 0) ? 1f : 0f) - (ButtonState(axis.Negative, 0) ? 1f : 0f);
	}

	// what: 0 held, 1 went down this frame, 2 went up this frame.
	private static bool ButtonState(string name, int what)
	{
		string[] slots;
		if (name == null || !keys.TryGetValue(name, out slots))
			return false;
		return KeyState(slots[0], what) || KeyState(slots[1], what);
	}

	private static bool KeyState(string key, int what)
	{
		int frame;
		if (key != null && suppressed.TryGetValue(key, out frame))
		{
			// Ends on a later frame once the key is pressed anew or is up (not on the frame it went up).
			bool over = Time.frameCount > frame && (RawKey(key, 1) || (!RawKey(key, 0) && !RawKey(key, 2)));
			if (!over)
				return false;
			suppressed.Remove(key);
		}
		return RawKey(key, what);
	}

	private static bool RawKey(string key, int what)
	{
		if (string.IsNullOrEmpty(key))
			return false;
		if (key == "Mouse Wheel Up")
			return what != 2 && Input.GetAxis("Mouse ScrollWheel") > 0f;
		if (key == "Mouse Wheel Down")
			return what != 2 && Input.GetAxis("Mouse ScrollWheel") < 0f;
		if (key.Length == 6 && key.StartsWith("Mouse") && char.IsDigit(key[5]))
		{
			int button = key[5] - '0';
			return (what == 0) ? Input.GetMouseButton(button) : (what == 1) ? Input.GetMouseButtonDown(button) : Input.GetMouseButtonUp(button);
		}
		KeyCode code;
		// Gamepad names ("Pad A") are no KeyCode and never press.
		if (!Enum.TryParse(key, out code) || char.IsDigit(key[0]))
			return false;
		return (what == 0) ? Input.GetKey(code) : (what == 1) ? Input.GetKeyDown(code) : Input.GetKeyUp(code);
	}
}
