/*
 * Marks a scene object as something the player can point at and use. It holds the object's active,
 * interactive and cooldown state, its tooltip strings and its access requirements, and persists
 * the active and interactive flags to WorldState under an id built in Awake. A nested static
 * tracker keeps every non-enemy, non-GUI instance in one shared list; GUI instances go to
 * UIManager instead. Once per unpaused frame the tracker picks the nearest interactive object in
 * range as the automatic gamepad target, unless a manual choice made through
 * SelectNextTrackedObject is still valid. Instances join the list in Awake and leave it in
 * OnDestroy, while other components read ActiveNow and IsPlayerInRange and call ActiveSet,
 * InteractiveSet and ResetCoolDown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

[AddComponentMenu("Dark Matter/Objects/DMObjectAccess")]
public class DMObjectAccess : MonoBehaviour 
{
    /// <summary>
    /// Signature of StateChange_active, which ActiveSet raises with the new active flag after every
    /// change.
    /// </summary>
    public delegate void BoolState(bool act);
    public event BoolState StateChange_active;

    /// <summary>
    /// A manual choice wins over the automatic one; the result is null when neither is set.
    /// </summary>
    public static DMObjectAccess CurrentGamepadObject
    {
        get { return GamepadObjectTracker.CurrentManualSelectedObject ?? GamepadObjectTracker.CurrentAutoSelectedObject; }
    }
    public static void SelectNextTrackedObject(UINavDirection dir)
    {
        GamepadObjectTracker.SelectNextObject(dir);
    }

    /// <summary>
    /// Shared by all instances: one list, one manual selection and one automatic selection for the
    /// whole scene.
    /// </summary>
    private static class GamepadObjectTracker
    {
        /// <summary>
        /// Pairs a tracked component with its transform, which is read when sorting by distance.
        /// </summary>
        private class TrackedObject
        {
            public TrackedObject(DMObjectAccess obj)
            {
                dmObject = obj;
                transform = obj.transform;
            }

            public DMObjectAccess dmObject { get; private set; }
            public Transform transform { get; private set; }
        }

        public static DMObjectAccess CurrentManualSelectedObject { get; private set; }
        public static DMObjectAccess CurrentAutoSelectedObject { get; private set; }
        public static DMObjectAccess CurrentGUIObject { get; private set; }
        /// <summary>
        /// Holds only objects that are neither enemies nor GUI.
        /// </summary>
        private static List<TrackedObject> TrackedObjects = new List<TrackedObject>();
        /// <summary>
        /// Time.time of the last pass that got past the pause check, so the many per-instance
        /// Update calls do the work once per frame.
        /// </summary>
        private static float LastUpdateTime;

        public static void AddTrackedObject(DMObjectAccess obj)
        {
            if (obj.IsEnemy)
                return;

            if (obj.IsGUI)
            {
                UIManager.AddTrackedObject(obj);
                return;
            }

            TrackedObjects.Add(new TrackedObject(obj));
        }

        public static void RemoveTrackedObject(DMObjectAccess obj)
        {
            if (obj.IsEnemy)
                return;

            if (obj.IsGUI)
            {
                UIManager.RemoveTrackedObject(obj);
                return;
            }

            // Expects the entry added in Awake, and First throws if none matches. Clearing both
            // selections keeps CurrentGamepadObject from pointing at a removed object.
            TrackedObjects.Remove(TrackedObjects.First(x => x.dmObject == obj));
            if (CurrentAutoSelectedObject == obj) CurrentAutoSelectedObject = null;
            if (CurrentManualSelectedObject == obj) CurrentManualSelectedObject = null;
        }

        public static void RunUpdate()
        {
            // Every instance calls this from its own Update, and this guard limits the selection
            // pass to once per frame.
            if (Time.time == LastUpdateTime)
                return;
            
            // While paused nothing changes and LastUpdateTime does not advance, so the first
            // unpaused frame runs the pass.
            if (Game.GetPauseState() != Game.State.Unpaused)
                return;

            LastUpdateTime = Time.time;
            
            var player = PlayerManager.GetPlayerShoulder(0);

            // A manual choice is dropped once it is no longer tracked or the player has left its
            // range; with no player it is kept.
            if (player != null && CurrentManualSelectedObject != null)
            {
                var obj = TrackedObjects.FirstOrDefault(x => x.dmObject == CurrentManualSelectedObject);
                if (obj == null || !CurrentManualSelectedObject.IsPlayerInRange())
                    CurrentManualSelectedObject = null;
            }

            if (CurrentManualSelectedObject != null)
                return;

            if (TrackedObjects.Count == 0)
                return;

            DMObjectAccess newObject = null;
            if (player != null)
            {
                // Only the nearest interactive object is tested against its own
                // InteractionDistance. If it is out of range, newObject stays null even when a
                // farther object with a larger distance would qualify. Distance uses x and y only,
                // because the Vector3 positions convert to Vector2.
                var nearestObject = TrackedObjects
                    .Where(x => x.dmObject.CurrentlyInteractive())
                    .OrderBy(x => Vector2.Distance(player.position, x.transform.position))
                    .FirstOrDefault();
                if (nearestObject != null && nearestObject.dmObject.IsPlayerInRange())
                    newObject = nearestObject.dmObject;

            }
            // This runs on every pass, so the automatic pick clears as soon as nothing qualifies.
            CurrentAutoSelectedObject = newObject;
        }

        public static void SelectNextObject(UINavDirection dir)
        {
            var player = PlayerManager.GetPlayerShoulder(0);
            if (player == null)
                return;

            // Candidates must be interactive and in range, and the current gamepad object is
            // passed in as the starting point for the direction step.
            var objects = TrackedObjects.Where(x => x.dmObject.CurrentlyInteractive() && x.dmObject.IsPlayerInRange()).Select(x => x.dmObject).ToList();
            var currObject = utils.Sorters.GetNextObject(dir, objects, CurrentGamepadObject);

            // A null result leaves the existing selection unchanged.
            if (currObject == null)
                return;

            CurrentManualSelectedObject = currObject;
        }
    }

	/// <summary>
	/// Whether the object can be used at all; DMObjectReceiver clears it after a one-off use.
	/// </summary>
	bool IsInteractive;
	public bool DebugActivations;
	public bool StartInteractive;
	bool IsActive;
	/// <summary>
	/// The flag ActiveNow reads; Awake sets it from StartActive and Start may overwrite it with the
	/// saved state.
	/// </summary>
	bool CurrentlyActive;
	public bool StartActive = true; // by default all objs are ready to rumble
	public bool isbreakable; // is an object breakable or is it disabled and only breakable by anim?
	public bool IsEnemy = false;
    public bool IsGUI = false;
    public bool IsMedpack;
    public bool IsCrafting;
	/// <summary>
	/// Seconds left before ActiveNow can return true again, counted down in Update in real time.
	/// </summary>
	float CooldownTimer; // how long is this object unready for recieving commands
	public float DefaultCooldown = 1f; // see above
	public AccessType ToolTipType; // how does the reticle react here?
	public string Message; // the core tooltip message of the object
	public string InactiveMessage;
	public string RequirementsMessage;
	public string ToolTipInfo; // if it's a timed hack, set the timer here
	public string ToolTipUseString; // how do we trigger the object?
	public int hackLevelRequired;
	public string keyCodeRequired;
	public Vector3 EnemyToolTipoffset = Vector3.up;
	public string CoolDownMessage = "#Processing";
	public string NotInRangeMessage = "#OutOfRange";
	public float InteractionDistance = 2.0f;
	internal Inventory inv;
	public Material materialBackup;
	public Material OutlineMaterial;
	public Renderer Renderer;
	
	/// <summary>
	/// Real-time stamp of the last cooldown step; Update subtracts the time elapsed since it from
	/// CooldownTimer.
	/// </summary>
	float timeKeeper;
	string SaveID = "";
	
	
	private void Awake()
	{
        // Registering in Awake tracks the object even if the component itself starts disabled,
        // until it is destroyed.
        GamepadObjectTracker.AddTrackedObject(this);

        // SaveID is the WorldState key used by Load, SaveActive and SaveInteractive.
        SaveID = utils.Id(gameObject, "DMObjectAccess", "active");
		if (DebugActivations)
			Debug.Log(SaveID);
		
		if (StartActive) {
CurrentlyActive = true;
		} else {
			CurrentlyActive = false;
		}
		
		if (StartInteractive) {
			IsInteractive = true;
		} else {
			IsInteractive = false;
		}
		
		
		// inv stays null until the player start event arrives; doesItQualify and FindAllKeys treat
		// a null inventory as not meeting any requirement.
		events_manager.onPlayerStarting += HandleEvents_manageronPlayerStarting;
		
		
		
	}
    private void OnDestroy()
    {
        GamepadObjectTracker.RemoveTrackedObject(this);
    }
	private void HandleEvents_manageronPlayerStarting (GameObject thisPlayer)
	{
		inv = thisPlayer.GetComponent<Inventory>();
	}
	
	private void OnEnable()
	{
		// Awake has already subscribed before the first OnEnable, so removing first keeps the
		// handler from being added twice.
		events_manager.onPlayerStarting -= HandleEvents_manageronPlayerStarting;
		events_manager.onPlayerStarting += HandleEvents_manageronPlayerStarting;
	}
	
	/// <summary>
	/// Unsubscribing here and subscribing again in OnEnable keeps inventory updates across a
	/// disable then re-enable.
	/// </summary>
	private void OnDisable()
	{
		events_manager.onPlayerStarting -= HandleEvents_manageronPlayerStarting;
	}
	private void Start()
	{
		// Load can call ActiveSet and InteractiveSet, which raise StateChange_active and write the
		// values back.
		Load();
		if (string.IsNullOrEmpty(Message))
			Message = name;
	}
	
	public virtual bool returnPointerStatus()
	{
		// True only when the object is interactive, active and not cooling down.
		if (IsInteractive && ActiveNow()) {
			return true;
		} else {
			return false;
		}
	}
	
	public virtual bool doesItQualify()
	{
		// With no key code and no hack level, anyone qualifies. A set key code takes precedence,
		// and hackLevelRequired is then ignored. Example: hackLevelRequired 2 qualifies with a
		// hack tool of level 3 but not level 1.
		if (hackLevelRequired == 0 && keyCodeRequired == string.Empty) {
			return true;
		} else {
			if (keyCodeRequired != string.Empty) {
				if (inv != null && inv.HasKeyCode(keyCodeRequired)) {
					return true;
				} else {
					return false;
				}
			} else if (hackLevelRequired > 0) {
				if (inv != null && inv.hasHackTool() && inv.HackToolLevel() >= hackLevelRequired) {
					return true;
				} else {
					return false;
				}
			}
		}
		// Reached when the key code is empty and hackLevelRequired is negative.
		return false;
	}
	
	public string [] FindAllKeys()
	{
		// Returns null, not an empty array, when there is no inventory or no hack tool.
		if (inv != null && inv.hasHackTool()) {
			return inv.GiveKeyDump().ToArray();
		}
		else {
			return null;
		}
	}

    public void ShowOutline()
    {
        if (Renderer != null)
        {
            // Keeps the first material so HideOutline can put it back, so calls are expected in
            // Show-then-Hide pairs.
            materialBackup = Renderer.materials[0];
            Renderer.material = OutlineMaterial;
        }
    }
    public void HideOutline()
    {
        if (Renderer != null)
        {
            Renderer.material = materialBackup;
            materialBackup = null;
        }
    }

    private void Update()
    {
        GamepadObjectTracker.RunUpdate();

        if (CooldownTimer > 0f)
        {
            // Real time keeps the countdown running even when Time.timeScale is 0. Example: with
            // DefaultCooldown 1 and frames 0.25 s apart, the cooldown ends on the fourth frame.
            CooldownTimer -= (Time.realtimeSinceStartup - timeKeeper);
            timeKeeper = Time.realtimeSinceStartup;
        }
    }
	
	
	public bool ActiveNow()
	{
		// A cooldown overrides the active flag, so an active object that is cooling down reports
		// false.
		if (CooldownTimer > 0f) {
			return false;
		} else if (CurrentlyActive) {
			return true;
		} else {
			return false;
		}
	}
	
	
	public bool CurrentlyActiveNow()
	{
		return CurrentlyActive;
	}
	public bool CoolingDown()
	{
		return CooldownTimer > 0;
	}
	
	
	public void ActiveSet(bool setActive)
	{
		if (DebugActivations)
			Debug.Log("Status switched from: " + CurrentlyActive + " to " + setActive + " for object " + gameObject.name + " at " + transform.position);
		
		CurrentlyActive = setActive;
		
		// Listeners hear about the change before it is persisted.
		if (StateChange_active != null) { StateChange_active(CurrentlyActive); }
		
		SaveActive();
	}
	
	public void SwitchActive()
	{
		
		ActiveSet(!CurrentlyActive);
	}
	
	public void ResetCoolDown()
	{
		CooldownTimer = DefaultCooldown;
		// Update only advances timeKeeper while a cooldown runs. Without this line, the first step
		// would subtract all the time since the previous cooldown.
		timeKeeper = Time.realtimeSinceStartup;
	}
	
	public bool CurrentlyInteractive()
	{
		return IsInteractive;
	}
	
	/// <summary>
	/// Passing save as false changes the flag without writing to WorldState.
	/// </summary>
	public void InteractiveSet(bool activating, bool save = true)
	{
		IsInteractive = activating;
		if (save) 
			SaveInteractive();
	}

    public bool IsPlayerInRange()
    {
        // GUI objects always count as in range.
        if (IsGUI)
            return true;

        var plyrTransform = PlayerManager.GetPlayerShoulder(0);
        if (plyrTransform == null)
            return false;

        // The comparison is strict: at exactly InteractionDistance (2 by default) the player is
        // out of range.
        return Vector2.Distance(plyrTransform.position, this.transform.position) < InteractionDistance;
    }
	
	
	
	
	
	
	
	private void Load()
	{
		if (DebugActivations)
			Debug.Log("Loading " + SaveID);
		bool SavedState;
		// Only a stored value overrides the StartActive default set in Awake.
		if (WorldState.Instance.GetBoolState(SaveID, out SavedState)) {
			ActiveSet(SavedState);
		}
		
		if (WorldState.Instance.GetBoolState(SaveID, out SavedState)) {
			InteractiveSet(SavedState, true);
		}
	}
	private void SaveActive()
	{
		if (DebugActivations)
			Debug.Log("Saving " + SaveID);
		WorldState.Instance.SaveBoolState(SaveID, CurrentlyActiveNow());
	}
	private void SaveInteractive()
	{
		WorldState.Instance.SaveBoolState(SaveID, CurrentlyInteractive());
	}
}
