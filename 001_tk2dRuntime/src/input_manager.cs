/*
 * Binds keyboard, mouse and gamepad inputs through cInput, turns cInput's button press and release
 * events into game events, and tracks whether the player is using keyboard/mouse or a gamepad.
 * Awake sets the static Instance, gives cInput the IWPrefs storage calls, and binds keys once per
 * run. It then subscribes to cInput and option-change events, and OnDestroy removes those
 * subscriptions. Each frame, Update expires rumble entries, watches the movement and aim axes to
 * switch the preferred control mode, and tells a reload tap apart from a hold. Press and release
 * callbacks pass a menu/UI/game context filter and a living-player check before running. Static
 * fields such as the bindings flag, rumble list, event tables and debug log are shared by every
 * instance.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.IO;

public class input_manager : MonoBehaviour {
	/// <summary>
	/// When the saved "KeyCfgVersion" preference differs from this value, InitKeys calls
	/// cInput.Clear() and stores this value. Changing the number therefore repeats that reset once
	/// on the next run.
	/// </summary>
	private const int KEYCFG_VERSION = 9;

	/// <summary>
	/// Passed as sensitivity and gravity only to the two gamepad movement axes in InitKeys. The
	/// keyboard movement axes are set without these arguments.
	/// </summary>
	const float GAMEPAD_SENSITIVITY = 500f;
	const float GAMEPAD_GRAVITY = 0f;

	static input_manager Instance;

	/// <summary>
	/// Default gamepad input per button name, used as the secondary binding by SetKeyAutoGamepad
	/// and SetKeyGamepadOnly. Keys are the DMButtons values or identical literals. The sign on an
	/// axis input picks a half of the stick axis, e.g. AimUp uses RightY- and AimDown uses RightY+.
	/// </summary>
	Dictionary<string, string> GamepadDefaults = new Dictionary<string, string>
	{
		{DMButtons.AimUpPad, "Pad RightY-"},
		{DMButtons.AimDownPad, "Pad RightY+"},
		{DMButtons.AimRightPad, "Pad RightX+"},
		{DMButtons.AimLeftPad, "Pad RightX-"},

		{DMButtons.MoveUpPad, "Pad LeftY-"},
		{DMButtons.MoveDownPad, "Pad LeftY+"},
		{DMButtons.MoveRightPad, "Pad LeftX+"},
		{DMButtons.MoveLeftPad, "Pad LeftX-"},

		{"Crouch", "Pad LeftStick"},
		{"Jump", "Pad Y"},
		{"Run", "Pad B"},
		{"Fire1", "Pad RightTrigger+"},
		{"Fire2", "Pad A"},
		{"IronSight", "Pad LeftShoulder"},
		{"Flashlight", "Pad RightStick"},
		{"callInventory", "Pad Back"},
		{"useHealth", "Pad DPadUp"},
		{"Reload", "Pad RightShoulder"},
		{"NextObjLeft", "Pad DPadLeft"},
		{"NextObjRight", "Pad DPadRight"},
		{"Teleport", "Pad X"},
		{"Menu", "Pad Start"},
		{"callMap", "Pad DPadDown"},
		{"RadialMenu", "Pad LeftTrigger+"},
	};

	/// <summary>
	/// TryGetValue leaves val null on a miss, and ?? turns that into an empty string for SetKey.
	/// InsertModule, AmmoCycle, WeaponNext, WeaponPrev and Pause have no entry, so they end up with
	/// a keyboard/mouse key only.
	/// </summary>
	string GetGamepadDefaultKey(string button)
	{
		string val;
		GamepadDefaults.TryGetValue(button, out val);
		return val ?? string.Empty;
	}



	/// <summary>
	/// One requested rumble: its strength and the realtimeSinceStartup moment it expires. Real time
	/// is not scaled by Time.timeScale, so a rumble started during slow motion or a pause still
	/// ends on schedule.
	/// </summary>
	class RumbleInfo
	{
		public readonly float Force;
		public readonly float EndTime;
		public RumbleInfo(float force, float duration)
		{
			Force = force;
			EndTime = Time.realtimeSinceStartup + duration;
		}
	}


	/// <summary>
	/// All active rumbles. The motor runs at the strongest force among them, so a weak long rumble
	/// takes over when a strong short one ends. Example: add (0.8, 0.2 s), then (0.3, 1 s). The pad
	/// runs at 0.8 for 0.2 s, then RumbleUpdate drops it to 0.3 until the second entry expires.
	/// </summary>
	static List<input_manager.RumbleInfo> CurrentRumbles = new List<input_manager.RumbleInfo>();
	static bool IsRumbling = false;
	/// <summary>
	/// Read from the "ForceFeedback" preference, defaulting to true, in Awake and whenever
	/// ForceFeedbackOptionChange fires.
	/// </summary>
	static bool PlayerAllowsRumble = false; 
	/// <summary>
	/// Ignored unless rumble is allowed and the gamepad is the preferred mode. Each add restarts
	/// the motor at the maximum force of all entries, including any already expired that
	/// RumbleUpdate has not yet removed.
	/// </summary>
	public static void RumbleAdd(float force, float duration) {
		if (!PlayerAllowsRumble) return;
		if (PreferredControlMode != DMInputControlMode.GamePad) return;		// Do not rumble when we are using kb+mouse!

		RumbleInfo rinfo = new RumbleInfo(force, duration);
		CurrentRumbles.Add(rinfo);

		float max = CurrentRumbles.Max(x => x.Force);
		cInput.RumbleStart(max);
		IsRumbling = true;
	}
	/// <summary>
	/// Runs first in Update, even while a level loads. Once no entries remain, it stops the motor
	/// and clears IsRumbling, so later frames return at once until RumbleAdd sets the flag again.
	/// An entry whose EndTime equals the current time survives this frame, because the test is
	/// strictly less-than.
	/// </summary>
	void RumbleUpdate() {
		if (!IsRumbling) return;

		CurrentRumbles.RemoveAll(x => x.EndTime < Time.realtimeSinceStartup);

		if (CurrentRumbles.Count == 0) {
			IsRumbling = false;
			cInput.RumbleStop();
		} else
			cInput.RumbleStart(CurrentRumbles.Max(x => x.Force));
		
	}
	/// <summary>
	/// Stops any running rumble, then closes the debug log through OnApplicationExit if one is
	/// open.
	/// </summary>
	void OnApplicationQuit() {
		cInput.RumbleStop();
		OnApplicationExit();
	}
	void OnPlayerAllowsRumbleChanged() {
		UpdateRumbleAllowed();
	}
	void UpdateRumbleAllowed() {
		PlayerAllowsRumble = IWPrefs.GetBool("ForceFeedback", true);
	}


	/// <summary>
	/// The private setter fires FirePreferredControlModeChange only when the value actually
	/// changes, so Update can assign the mode every frame without repeating the event. Outside code
	/// changes the mode through UpdatePreferredControlMode. It starts as KBMouse.
	/// </summary>
	public static DMInputControlMode PreferredControlMode {
		get {
			return _preferredControlMode;
		}
		private set {
			bool changed = value != _preferredControlMode;
			_preferredControlMode = value;
			if (changed)
				events_manager.FirePreferredControlModeChange(value);
		}
	}
	static DMInputControlMode _preferredControlMode = DMInputControlMode.KBMouse;


	/// <summary>
	/// Logical button and axis names shared by the cInput bindings, the event tables and the axis
	/// reads. Keyboard and pad movement use separate names, e.g. "Right" and "RightPad", so each
	/// device feeds its own axis. Fire and Interact hold "Fire1" and "Fire2".
	/// </summary>
	public static class DMButtons
	{
		public const string AimUpPad = "AimUp";
		public const string AimDownPad = "AimDown";
		public const string AimYPadAxis = "AimY";
		public const string AimRightPad = "AimRight";
		public const string AimLeftPad = "AimLeft";
		public const string AimXPadAxis = "AimX";

		public const string MoveRight = "Right";
		public const string MoveLeft = "Left";
		public const string MoveXAxis = "Horizontal";
		public const string MoveDown = "Down";
		public const string MoveUp = "Up";
		public const string MoveYAxis = "Vertical";

		public const string MoveRightPad = "RightPad";
		public const string MoveLeftPad = "LeftPad";
		public const string MoveXPadAxis = "HorizontalPad";
		public const string MoveDownPad = "DownPad";
		public const string MoveUpPad = "UpPad";
		public const string MoveYPadAxis = "VerticalPad";

		public const string NextObjUp = "NextObjUp";
		public const string NextObjDown = "NextObjDown";
		public const string NextObjLeft = "NextObjLeft";
		public const string NextObjRight = "NextObjRight";
		public const string Fire = "Fire1";
		public const string Interact = "Fire2";
		public const string Reload = "Reload";
		public const string IronSight = "IronSight";
		public const string Flashlight = "Flashlight";
		public const string Run = "Run";
		public const string Jump = "Jump";
		public const string Crouch = "Crouch";
		public const string InsertModule = "InsertModule";
		public const string AmmoCycle = "AmmoCycle";
		public const string WeaponNext = "WeaponNext";
		public const string WeaponPrev = "WeaponPrev";
		public const string CallInventory = "callInventory";
		public const string CallMap = "callMap";
		public const string UseHealth = "useHealth";
		public const string Teleport = "Teleport";
		public const string Pause = "Pause";
		public const string Menu = "Menu";
		public const string WeaponMenu = "RadialMenu";
		public const string WeaponSlot1 = "WeaponSlot1";
		public const string WeaponSlot2 = "WeaponSlot2";
		public const string WeaponSlot3 = "WeaponSlot3";
		public const string WeaponSlot4 = "WeaponSlot4";
		public const string WeaponSlot5 = "WeaponSlot5";
		public const string WeaponSlot6 = "WeaponSlot6";
	}

	/// <summary>
	/// Stick values polled by other code. Every getter returns 0 while Instance is null, i.e.
	/// before the first Awake or after OnDestroy.
	/// </summary>
	public static class GamePad
	{
		public static class Move
		{
			public static float x
			{
				get
				{
					if (Instance == null) return 0f;
					// Horizontal movement is zeroed while the vertical reading exceeds 0.75 in
					// magnitude. Example: a stick at (0.4, -0.9) gives x = 0 and y = -0.9. At
					// (0.4, -0.5), x stays 0.4.
					if (Mathf.Abs(cInput.GetAxisRaw(DMButtons.MoveYPadAxis)) > 0.75f)
						return 0f;
					return cInput.GetAxisRaw(DMButtons.MoveXPadAxis);
				}
			}

			public static float y
			{
				get
				{
					if (Instance == null) return 0f;
					return cInput.GetAxisRaw(DMButtons.MoveYPadAxis);
				}
			}
		}

		public static class Aim
		{
			const float AimDeadzone = 0f;

			public static float x
			{
				get
				{
					if (Instance == null) return 0f;

					// While a UI panel or menu is open, a horizontal reading within
					// cInput.deadzone (0.19 from InitKeys) becomes 0. Only this axis is tested, so
					// (0.1, 0.9) in a menu gives x = 0 while y still returns 0.9. During gameplay
					// the raw value passes through, because InitKeys sets the aim axes' own
					// deadzone to 0.
					float aimx = cInput.GetAxisRaw(DMButtons.AimXPadAxis);

					// UI navigation
					if (UIManager.IsAnyPanelOpen() || MenuController.IsMenuOpen())
						if (Mathf.Abs(aimx) <= cInput.deadzone)
							return 0f;

					Vector2 vec = new Vector2(aimx, cInput.GetAxisRaw(DMButtons.AimYPadAxis));
					if (vec.LengthSquared() < AimDeadzone)
						return 0f;		// Indicates in deadzone, so throw out raw values as they are very off even when "0"
					else {
						return vec.x;
					}
				}
			}

			public static float y
			{
				get
				{
					if (Instance == null) return 0f;

					// Applies the same menu/UI filter as x, but to the vertical reading alone. For
					// example, 0.15 gives 0 in a menu and 0.25 passes through.
					float aimy = cInput.GetAxisRaw(DMButtons.AimYPadAxis);

					// UI navigation
					if (UIManager.IsAnyPanelOpen() || MenuController.IsMenuOpen())
						if (Mathf.Abs(aimy) <= cInput.deadzone)
							return 0f;

					Vector2 vec = new Vector2(cInput.GetAxisRaw(DMButtons.AimXPadAxis), aimy);
					if (vec.LengthSquared() < AimDeadzone)
						return 0f;
					else
						return vec.y;
				}
			}
		}
	}

	// =======================================================================

	static Dictionary<string, events_manager.KeyPressNotification> KeyPressNotifs = new Dictionary<string, events_manager.KeyPressNotification>();

	/// <summary>
	/// Static, so one file serves the whole run. Awake opens it in debug builds or when "-debug" is
	/// passed, and flushes it every 3 seconds.
	/// </summary>
	static FileStream DebugLogFile = null;


	/// <summary>
	/// Where a press or release callback may fire. Each event tests only one of AllowInMenu,
	/// AllowInUI or AllowInGame, chosen by whether a menu is open, else a UI panel, else neither.
	/// NoPlayerRequired skips the check for a living player.
	/// </summary>
	[Flags]
	enum ButtonNotifyFlags
	{
		None = 0,
		AllowInMenu = (1 << 0),
		AllowInUI = (1 << 1),
		AllowInGame = (1 << 2),
		AllowWhenDead = (1 << 3),
		NoPlayerRequired = (1 << 4),
	}
	class ButtonChangeNotificationData
	{
		public readonly events_manager.KeyPressNotification Callback;
		public readonly ButtonNotifyFlags NotifyFlags;

		/// <summary>
		/// Defaults to AllowInGame alone, so table entries written without flags fire only in
		/// gameplay with a living player.
		/// </summary>
		public ButtonChangeNotificationData(events_manager.KeyPressNotification callback, ButtonNotifyFlags notifyFlags = ButtonNotifyFlags.AllowInGame)
		{
			Callback = callback;
			NotifyFlags = notifyFlags;
		}
	}
	/// <summary>
	/// Press callbacks keyed by cInput button name. Buttons not listed, such as Reload, Crouch or
	/// Teleport, raise nothing through OnButtonPressed; Update polls Reload directly. Menu is the
	/// only entry allowed in every context with no player present. The pad move entries send stick
	/// directions to UI and menu navigation but are not allowed during gameplay.
	/// </summary>
	static Dictionary<string, ButtonChangeNotificationData> ButtonPressEvents = new Dictionary<string, ButtonChangeNotificationData>
	{
		{ DMButtons.Pause, new ButtonChangeNotificationData(events_manager.FirePlayerPressedPause, ButtonNotifyFlags.AllowInUI | ButtonNotifyFlags.AllowInGame) },
		{ DMButtons.CallInventory, new ButtonChangeNotificationData(events_manager.playerPressedInventory, ButtonNotifyFlags.AllowInUI | ButtonNotifyFlags.AllowInGame) },
		{ DMButtons.CallMap, new ButtonChangeNotificationData(events_manager.playerPressedMap, ButtonNotifyFlags.AllowInUI | ButtonNotifyFlags.AllowInGame) },
		{ DMButtons.Menu, new ButtonChangeNotificationData(events_manager.FirePlayerPressedEscape, ButtonNotifyFlags.AllowInUI | ButtonNotifyFlags.AllowInGame | ButtonNotifyFlags.NoPlayerRequired | ButtonNotifyFlags.AllowInMenu) },
		{ DMButtons.Fire, new ButtonChangeNotificationData(events_manager.FirePlayerStartedFiring) },
		{ DMButtons.IronSight, new ButtonChangeNotificationData(events_manager.playerPressedIronsight) },
		{ DMButtons.AmmoCycle, new ButtonChangeNotificationData(events_manager.FirePlayerPressedAmmoSwitch) },
		{ DMButtons.Jump, new ButtonChangeNotificationData(events_manager.playerPressedJump) },
		{ DMButtons.Run, new ButtonChangeNotificationData(events_manager.playerPressedSprint) },
		{ DMButtons.UseHealth, new ButtonChangeNotificationData(events_manager.FirePlayerPressedUseHealthPack) },
		{ DMButtons.Flashlight, new ButtonChangeNotificationData(events_manager.playerPressedFlashlight) },
		{ DMButtons.WeaponMenu, new ButtonChangeNotificationData(() => events_manager.FireWantsRadialWeaponMenu(true)) },

		{ DMButtons.WeaponNext, new ButtonChangeNotificationData(() => events_manager.FirePlayerPressedWeaponSwitch(events_manager.WeaponSwitch.Up)) },
		{ DMButtons.WeaponPrev, new ButtonChangeNotificationData(() => events_manager.FirePlayerPressedWeaponSwitch(events_manager.WeaponSwitch.Down)) },
		{ DMButtons.WeaponSlot1, new ButtonChangeNotificationData(() => events_manager.WeaponSlotPressed(1)) },
		{ DMButtons.WeaponSlot2, new ButtonChangeNotificationData(() => events_manager.WeaponSlotPressed(2)) },
		{ DMButtons.WeaponSlot3, new ButtonChangeNotificationData(() => events_manager.WeaponSlotPressed(3)) },
		{ DMButtons.WeaponSlot4, new ButtonChangeNotificationData(() => events_manager.WeaponSlotPressed(4)) },
		{ DMButtons.WeaponSlot5, new ButtonChangeNotificationData(() => events_manager.WeaponSlotPressed(5)) },
		{ DMButtons.WeaponSlot6, new ButtonChangeNotificationData(() => events_manager.WeaponSlotPressed(6)) },

		{ DMButtons.NextObjLeft, new ButtonChangeNotificationData(() => NextObjLeftRightHelper(UINavDirection.Left)) },
		{ DMButtons.NextObjRight, new ButtonChangeNotificationData(() => NextObjLeftRightHelper(UINavDirection.Right)) },

		{ DMButtons.MoveUpPad, new ButtonChangeNotificationData(() => events_manager.playerMovedGamepadStick(UINavDirection.Up), ButtonNotifyFlags.AllowInUI | ButtonNotifyFlags.AllowInMenu | ButtonNotifyFlags.NoPlayerRequired) },
		{ DMButtons.MoveDownPad, new ButtonChangeNotificationData(() => events_manager.playerMovedGamepadStick(UINavDirection.Down), ButtonNotifyFlags.AllowInUI | ButtonNotifyFlags.AllowInMenu | ButtonNotifyFlags.NoPlayerRequired) },
		{ DMButtons.MoveLeftPad, new ButtonChangeNotificationData(() => events_manager.playerMovedGamepadStick(UINavDirection.Left), ButtonNotifyFlags.AllowInUI | ButtonNotifyFlags.AllowInMenu | ButtonNotifyFlags.NoPlayerRequired) },
		{ DMButtons.MoveRightPad, new ButtonChangeNotificationData(() => events_manager.playerMovedGamepadStick(UINavDirection.Right), ButtonNotifyFlags.AllowInUI | ButtonNotifyFlags.AllowInMenu | ButtonNotifyFlags.NoPlayerRequired) },
	};

	/// <summary>
	/// Every release entry allows menu, UI and game contexts, so releasing sprint, iron sight, the
	/// radial menu or fire after a menu opens still reaches listeners. A living player is still
	/// required, because none of them sets NoPlayerRequired.
	/// </summary>
	static Dictionary<string, ButtonChangeNotificationData> ButtonReleaseEvents = new Dictionary<string, ButtonChangeNotificationData>() {
		{ DMButtons.Run, new ButtonChangeNotificationData(events_manager.playerReleasedSprint, ButtonNotifyFlags.AllowInMenu | ButtonNotifyFlags.AllowInUI | ButtonNotifyFlags.AllowInGame) },
		{ DMButtons.IronSight, new ButtonChangeNotificationData(events_manager.playerReleasedIronsight, ButtonNotifyFlags.AllowInMenu | ButtonNotifyFlags.AllowInUI | ButtonNotifyFlags.AllowInGame) },

		{ DMButtons.WeaponMenu, new ButtonChangeNotificationData(() => events_manager.FireWantsRadialWeaponMenu(false), ButtonNotifyFlags.AllowInMenu | ButtonNotifyFlags.AllowInUI | ButtonNotifyFlags.AllowInGame) },
		{ DMButtons.Fire, new ButtonChangeNotificationData(events_manager.FirePlayerStoppedFiring, ButtonNotifyFlags.AllowInMenu | ButtonNotifyFlags.AllowInUI | ButtonNotifyFlags.AllowInGame) },
	};

	/// <summary>
	/// Inside a menu, left/right go to MenuController; otherwise they cycle the tracked objects.
	/// </summary>
	static void NextObjLeftRightHelper(UINavDirection dir)
	{
		if (MenuController.IsMenuOpen())
			MenuController.HandleGamepadLeftRight(dir);
		else
			DMObjectAccess.SelectNextTrackedObject(dir);
	}

	/// <summary>
	/// Subscribed to cInput.ButtonPressed in Awake. It looks up the callback, applies the context
	/// flag (a menu outranks a UI panel, which outranks gameplay), then requires a living player
	/// unless NoPlayerRequired is set. Example: Jump pressed with the inventory panel open takes
	/// the UI branch, and Jump lacks AllowInUI, so it returns. A press that is unlisted or filtered
	/// out leaves the control mode unchanged.
	/// </summary>
	public static void OnButtonPressed(string button, cInput.InputType type)
	{
		ButtonChangeNotificationData data;
		if (!ButtonPressEvents.TryGetValue(button, out data)) return;

		if (MenuController.IsMenuOpen()) {
			if ((data.NotifyFlags & ButtonNotifyFlags.AllowInMenu) != ButtonNotifyFlags.AllowInMenu) return;
		} else if (UIManager.IsAnyPanelOpen()) {
			if ((data.NotifyFlags & ButtonNotifyFlags.AllowInUI) != ButtonNotifyFlags.AllowInUI) return;
		} else {
			if ((data.NotifyFlags & ButtonNotifyFlags.AllowInGame) != ButtonNotifyFlags.AllowInGame) return;
		}

		if ((data.NotifyFlags & ButtonNotifyFlags.NoPlayerRequired) != ButtonNotifyFlags.NoPlayerRequired) {
			PlayerMovement mov = PlayerManager.GetPlayerMovement();
			if (mov == null || mov.currentState == PlayerEnums.PlayerState.dead) return;
		}

		// The callback runs before the mode update, so a listener still sees the previous
		// PreferredControlMode.
		data.Callback.Invoke();

		UpdatePreferredControlMode(button, type);
	}

	/// <summary>
	/// Subscribed to cInput.ButtonReleased in Awake and filtered the same way as presses, but a
	/// release never changes the preferred control mode.
	/// </summary>
	static void OnButtonReleased(string button)
	{
		ButtonChangeNotificationData data;
		if (!ButtonReleaseEvents.TryGetValue(button, out data)) return;

		if (MenuController.IsMenuOpen()) {
			if ((data.NotifyFlags & ButtonNotifyFlags.AllowInMenu) != ButtonNotifyFlags.AllowInMenu) return;
		} else if (UIManager.IsAnyPanelOpen()) {
			if ((data.NotifyFlags & ButtonNotifyFlags.AllowInUI) != ButtonNotifyFlags.AllowInUI) return;
		} else {
			if ((data.NotifyFlags & ButtonNotifyFlags.AllowInGame) != ButtonNotifyFlags.AllowInGame) return;
		}

		if ((data.NotifyFlags & ButtonNotifyFlags.NoPlayerRequired) != ButtonNotifyFlags.NoPlayerRequired) {
			PlayerMovement mov = PlayerManager.GetPlayerMovement();
			if (mov == null || mov.currentState == PlayerEnums.PlayerState.dead) return;
		}

		data.Callback.Invoke();
	}


	float LastReloadPress = 0f;
	/// <summary>
	/// True while a held reload has opened the ammo radial menu. Only Update sets or clears it.
	/// </summary>
	public static bool WantsAmmoRadial { get; private set; }

	/// <summary>
	/// cInput.Init must receive the IWPrefs accessors before InitKeys calls cInput.Clear, SetKey
	/// and SetAxis. Event handlers are attached only after the bindings exist.
	/// </summary>
	void Awake() {
		Instance = this;

		cInput.Init(new cInput.PrefsProxy {
			GetInt = IWPrefs.GetInt,
			GetString = IWPrefs.GetString,
			SetInt = IWPrefs.SetInt,
			SetString = IWPrefs.SetString,
			HasKey = IWPrefs.HasKey,
			DeleteKey = IWPrefs.DeleteKey
		});
		InitKeys();

		cInput.ButtonPressed += OnButtonPressed;
		cInput.ButtonReleased += OnButtonReleased;

		UpdateRumbleAllowed();
		events_manager.ForceFeedbackOptionChange += OnPlayerAllowsRumbleChanged;

		// Create log file for debug builds or if debugmode command flag is set.
		if (Debug.isDebugBuild || Array.FindIndex(Environment.GetCommandLineArgs(), x => x == "-debug") != -1) {
			// Only the first instance to reach this line creates the file; later instances reuse
			// the static stream. Any exception while opening is caught, which leaves DebugLogFile
			// null and logging off.
			if (DebugLogFile == null) {
				try {
					DebugLogFile = File.Open($"debuglog-{DateTime.Now.ToString("yyyy-MM-dd_hh-mm-ss")}.txt", FileMode.Create, FileAccess.Write, FileShare.Read);
				} catch (Exception) { }
			}
			// Each level's input manager takes the open log on, since the last one's OnDestroy
			// cleared the callback.
			if (DebugLogFile != null) {
				Application.RegisterLogCallback(OnLog);

				// Flushes after 3 s and then every 3 s, so lines reach disk while the game runs.
				// Unity cancels the repeat when this component is destroyed.
				InvokeRepeating("FlushLog", 3f, 3f);
			}
		}
	}

	/// <summary>
	/// Undoes Awake's subscriptions so a destroyed instance gets no more static events. Clearing
	/// Instance makes every GamePad getter return 0 until the next Awake.
	/// </summary>
	void OnDestroy() {
		cInput.ButtonPressed -= OnButtonPressed;
		cInput.ButtonReleased -= OnButtonReleased;

		events_manager.ForceFeedbackOptionChange -= OnPlayerAllowsRumbleChanged;

		Instance = null;
		Application.RegisterLogCallback(null);
	}

	void FlushLog() {
		if (DebugLogFile != null)
			DebugLogFile.Flush();
	}

	void OnApplicationExit() {
		if (DebugLogFile != null) {
			DebugLogFile.Close();
			DebugLogFile.Dispose();
		}
	}

	/// <summary>
	/// Debug builds log every message. Other builds, where logging was turned on by "-debug", keep
	/// only errors and exceptions. A stack trace is added only for those two types, with each "\n"
	/// turned into "\r\n". The format indices reorder the arguments into "time  [type] - message".
	/// </summary>
	void OnLog(string condition, string stackTrace, LogType type) {
		bool isBad = (type == LogType.Error || type == LogType.Exception);
		if (!Debug.isDebugBuild && (!isBad)) return;

		DebugLogFile.WriteLine("{2}  [{0}] - {1}", type, condition, DateTime.Now.ToString("yyyy/MM/dd-hh:mm:ss:tt"));
		if (isBad)
			DebugLogFile.WriteLine("Stack: {0}", stackTrace.Replace("\n", "\r\n"));
	}

	/// <summary>
	/// Static, so the bindings are applied once per run even though every input_manager's Awake
	/// calls InitKeys.
	/// </summary>
	static bool KeysHaveBeenInited = false;
	void InitKeys()
	{
		if (KeysHaveBeenInited) return;

		if (IWPrefs.GetInt("KeyCfgVersion", 0) != KEYCFG_VERSION) {
			cInput.Clear();
			IWPrefs.SetInt("KeyCfgVersion", KEYCFG_VERSION);
		}

		// The 0.19 deadzone is also used by the menu/UI aim filter and by Update's
		// gamepad-activity test. allowDuplicates lets Interact and IronSight share Mouse1.
		cInput.deadzone = 0.19F;
		cInput.allowDuplicates = true;


		// ===================================================
		// Aiming
		// ===================================================
		SetKeyAutoGamepad(DMButtons.AimUpPad);
		SetKeyAutoGamepad(DMButtons.AimDownPad);
		// Each SetAxis call lists the negative input before the positive one, as MoveXAxis does
		// with Left then Right. Since AimDown is RightY+, pushing the stick up yields a positive
		// AimY. Setting the aim deadzone to 0 leaves GamePad.Aim with raw values.
		cInput.SetAxis(DMButtons.AimYPadAxis, DMButtons.AimDownPad, DMButtons.AimUpPad);
		cInput.SetAxisDeadzone(DMButtons.AimYPadAxis, 0F);

		SetKeyAutoGamepad(DMButtons.AimRightPad);
		SetKeyAutoGamepad(DMButtons.AimLeftPad);
		cInput.SetAxis(DMButtons.AimXPadAxis, DMButtons.AimLeftPad, DMButtons.AimRightPad);
		cInput.SetAxisDeadzone(DMButtons.AimXPadAxis, 0F);

		// ===================================================
		// KB Move
		// ===================================================
		cInput.SetKey(DMButtons.MoveRight, "D", "RightArrow");
		cInput.SetKey(DMButtons.MoveLeft, "A", "LeftArrow");
		cInput.SetAxis(DMButtons.MoveXAxis, DMButtons.MoveLeft, DMButtons.MoveRight);
		cInput.SetKey(DMButtons.MoveDown, "S", "DownArrow");
		cInput.SetKey(DMButtons.MoveUp, "W", "UpArrow");
		cInput.SetAxis(DMButtons.MoveYAxis, DMButtons.MoveDown, DMButtons.MoveUp);

		// ===================================================
		// Gamepad Move
		// ===================================================
		SetKeyGamepadOnly(DMButtons.MoveRightPad);
		SetKeyGamepadOnly(DMButtons.MoveLeftPad);
		// These buttons have no keyboard key, so only the pad feeds these axes, using the gamepad
		// sensitivity and gravity.
		cInput.SetAxis(DMButtons.MoveXPadAxis, DMButtons.MoveLeftPad, DMButtons.MoveRightPad, GAMEPAD_SENSITIVITY, GAMEPAD_GRAVITY);

		SetKeyGamepadOnly(DMButtons.MoveDownPad);
		SetKeyGamepadOnly(DMButtons.MoveUpPad);
		cInput.SetAxis(DMButtons.MoveYPadAxis, DMButtons.MoveDownPad, DMButtons.MoveUpPad, GAMEPAD_SENSITIVITY, GAMEPAD_GRAVITY);

		// NextObjUp and NextObjDown have no GamepadDefaults entry, so both their inputs are empty
		// strings.
		SetKeyGamepadOnly(DMButtons.NextObjLeft);
		SetKeyGamepadOnly(DMButtons.NextObjRight);
		SetKeyGamepadOnly(DMButtons.NextObjUp);
		SetKeyGamepadOnly(DMButtons.NextObjDown);

		// ===================================================

		SetKeyAutoGamepad(DMButtons.Fire, "Mouse0");
		SetKeyAutoGamepad(DMButtons.Interact, "Mouse1");
		SetKeyAutoGamepad(DMButtons.Reload, "R");
		SetKeyAutoGamepad(DMButtons.IronSight, "Mouse1");
		SetKeyAutoGamepad(DMButtons.Flashlight, "F");
		SetKeyAutoGamepad(DMButtons.Run, "LeftShift");
		SetKeyAutoGamepad(DMButtons.Jump, "Space");
		SetKeyAutoGamepad(DMButtons.Crouch, "LeftControl");
		SetKeyAutoGamepad(DMButtons.InsertModule, "M");

		SetKeyAutoGamepad(DMButtons.AmmoCycle, "Q");
		SetKeyAutoGamepad(DMButtons.WeaponNext, "Mouse Wheel Up");
		SetKeyAutoGamepad(DMButtons.WeaponPrev, "Mouse Wheel Down");

		SetKeyAutoGamepad(DMButtons.CallInventory, "I");
		SetKeyAutoGamepad(DMButtons.CallMap, "Tab");
		SetKeyAutoGamepad(DMButtons.UseHealth, "E");
		SetKeyAutoGamepad(DMButtons.Teleport, "T");
		SetKeyAutoGamepad(DMButtons.Pause, "P");

		// No keyboard key here. Update still reaches the escape event by checking Escape directly,
		// which fires the same FirePlayerPressedEscape as Menu's press entry.
		SetKeyGamepadOnly(DMButtons.WeaponMenu);
		SetKeyGamepadOnly(DMButtons.Menu);
		
		// Number-row and keypad keys with no pad binding. These buttons are also listed in
		// KeyboardOnlyButtons.
		cInput.SetKey(DMButtons.WeaponSlot1, "Alpha1", "Keypad1");
		cInput.SetKey(DMButtons.WeaponSlot2, "Alpha2", "Keypad2");
		cInput.SetKey(DMButtons.WeaponSlot3, "Alpha3", "Keypad3");
		cInput.SetKey(DMButtons.WeaponSlot4, "Alpha4", "Keypad4");
		cInput.SetKey(DMButtons.WeaponSlot5, "Alpha5", "Keypad5");
		cInput.SetKey(DMButtons.WeaponSlot6, "Alpha6", "Keypad6");

		// Set last, so an exception partway through leaves the flag false and the next Awake binds
		// again.
		KeysHaveBeenInited = true;
	}

	// =======================================================================
	// Debugging stuff
	// =======================================================================

	void UpdateForGamepadDebug() {
		lastPadX = input_manager.GamePad.Aim.x;
		lastPadY = input_manager.GamePad.Aim.y;
	}

	float lastPadX;
	float lastPadY;

	/// <summary>
	/// Draws a sphere 2 units above and 1 back from the player, a unit ray toward the last pad aim
	/// values, and the same ray unnormalised. lastPadX and lastPadY are written only by
	/// UpdateForGamepadDebug.
	/// </summary>
	void OnDrawGizmos() {
		Transform tr = PlayerManager.GetPlayerTransform();
		if (tr == null) return;

		Vector3 playerPos = tr.position;
		playerPos.y += 2;
		playerPos.z -= 1;
		Vector3 end = new Vector3(lastPadX, lastPadY, playerPos.z - 1);

		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(playerPos, 1);
		Gizmos.color = Color.red;
		Gizmos.DrawRay(playerPos, end.normalized);
		Gizmos.color = Color.green;
		Gizmos.DrawRay(playerPos, end);
	}

	/// <summary>
	/// Indexing the dictionary throws KeyNotFoundException for any key with no registered
	/// notification.
	/// </summary>
	public static void HandleKeyPress(string key)
	{
		KeyPressNotifs[key]();
	}

	/// <summary>
	/// With primaryKey left at its default, as for the aim buttons, this binds the pad input only,
	/// just like SetKeyGamepadOnly.
	/// </summary>
	void SetKeyAutoGamepad(string button, string primaryKey = "")
	{
		cInput.SetKey(button, primaryKey, GetGamepadDefaultKey(button));
	}

	void SetKeyGamepadOnly(string button)
	{
		cInput.SetKey(button, string.Empty, GetGamepadDefaultKey(button));
	}

	bool PlayerSpawned = false;
	/// <summary>
	/// Caches only success. Once an object tagged "thePlayer" is found the search stops, but until
	/// then FindGameObjectWithTag runs every frame.
	/// </summary>
	bool PlayerPresent()
	{
		if (!PlayerSpawned)
			PlayerSpawned = GameObject.FindGameObjectWithTag("thePlayer") != null;
		return PlayerSpawned;
	}



	/// <summary>
	/// Rumble updates even while a level loads. Control-mode detection and the Escape check follow,
	/// and the reload logic runs only when time is not paused and a player has been found.
	/// </summary>
	void Update() {
		RumbleUpdate();

		if (Game.GetPauseState() == Game.State.LoadingLevel) return;

		// Any keyboard movement sets KBMouse and skips the pad test that frame. Otherwise a pad
		// move or aim axis beyond the deadzone sets GamePad: 0.1 changes nothing, 0.3 switches.
		// With no input, the mode stays as it was.
		if (cInput.GetAxis(DMButtons.MoveXAxis) != 0 || cInput.GetAxis(DMButtons.MoveYAxis) != 0)
			UpdatePreferredControlMode(DMInputControlMode.KBMouse);
		else {
			float dz = cInput.deadzone;

			if (Mathf.Abs(cInput.GetAxis(DMButtons.MoveXPadAxis)) > dz
				|| Mathf.Abs(cInput.GetAxis(DMButtons.MoveYPadAxis)) > dz
				|| Mathf.Abs(cInput.GetAxis(DMButtons.AimXPadAxis)) > dz
				|| Mathf.Abs(cInput.GetAxis(DMButtons.AimYPadAxis)) > dz)
				UpdatePreferredControlMode(DMInputControlMode.GamePad);
		}

		if (Input.GetKeyDown(KeyCode.Escape))
			events_manager.FirePlayerPressedEscape();

		if (Game.IsTimePaused()) return;
		if (!PlayerPresent()) return;


		// With keyboard/mouse, or on a pad with no weapon or a weapon type of none or Beamweapon,
		// the press fires reload at once. Otherwise the press time is stored: held past 0.3 s it
		// opens the ammo radial menu, released sooner it reloads on release. Example: press at
		// t=10.0 and still held at 10.35 opens the menu; release at 10.2 fires reload.
		if (cInput.GetButton(DMButtons.Reload)) {
			if (LastReloadPress == 0) {
				// Pressed 1 frame then depressed, just track it for later
				if (PreferredControlMode == DMInputControlMode.KBMouse)
					events_manager.FirePlayerPressedReload();
				else {
					// Hacky thing to skip checking for hold on non-reloadable weapons (Spark Arm, Ravager, etc)
					Player p = PlayerManager.GetPlayerComponent();
					if (p == null || p.EquippedWeapon == null || p.EquippedWeapon.Type == DarkMatterEnums.Weapons.none || p.EquippedWeapon.Type == DarkMatterEnums.Weapons.Beamweapon)
						events_manager.FirePlayerPressedReload();
					else
						LastReloadPress = Time.time;
				}
			} else if (!WantsAmmoRadial && LastReloadPress > 0 && (Time.time - LastReloadPress) > 0.3f) {
				// Not pressed this frame, but button is held
				// Eat the reload, we are doing something else now...
				WantsAmmoRadial = true;
				events_manager.FireWantsRadialAmmoMenu(WantsAmmoRadial);
			}
		} else if (LastReloadPress > 0) {
			// Released reload
			if (WantsAmmoRadial) {
				WantsAmmoRadial = false;
				events_manager.FireWantsRadialAmmoMenu(WantsAmmoRadial);
			} else {
				events_manager.FirePlayerPressedReload();
			}

			// Zero means no pad press is pending, which the LastReloadPress == 0 test above relies
			// on.
			LastReloadPress = 0f;
		}
	}

	/// <summary>
	/// Public route to the private setter, which raises the change event only when the mode
	/// differs.
	/// </summary>
	public static void UpdatePreferredControlMode(DMInputControlMode mode)
	{
		PreferredControlMode = mode;
	}

	/// <summary>
	/// Called only after a press passes filtering. KeyMouse input and Axis input for buttons in
	/// KeyboardOnlyButtons count as keyboard/mouse. Other Axis input and GamePadButton input count
	/// as gamepad. Any other input type leaves the mode unchanged.
	/// </summary>
	static void UpdatePreferredControlMode(string button, cInput.InputType type)
	{
		switch (type) {
			case cInput.InputType.KeyMouse:
				UpdatePreferredControlMode(DMInputControlMode.KBMouse);
				break;
			case cInput.InputType.Axis:
				if (KeyboardOnlyButtons.Contains(button))
					UpdatePreferredControlMode(DMInputControlMode.KBMouse);
				else
					UpdatePreferredControlMode(DMInputControlMode.GamePad);
				break;
			case cInput.InputType.GamePadButton:
				UpdatePreferredControlMode(DMInputControlMode.GamePad);
				break;
		}
	}

	/// <summary>
	/// Buttons that count as keyboard/mouse even when cInput reports their press with
	/// InputType.Axis.
	/// </summary>
	static HashSet<string> KeyboardOnlyButtons = new HashSet<string>()
	{
		DMButtons.WeaponSlot1,
		DMButtons.WeaponSlot2,
		DMButtons.WeaponSlot3,
		DMButtons.WeaponSlot4,
		DMButtons.WeaponSlot5,
		DMButtons.WeaponSlot6,
		DMButtons.MoveDown,
		DMButtons.MoveUp,
		DMButtons.MoveRight,
		DMButtons.MoveLeft,
	};
}
