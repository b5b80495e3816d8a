/*
 * Slides and scales one UI panel between an away, an active and a disabled position in response to
 * game input events. Each instance reacts according to its objtype: some buttons toggle a panel,
 * and others only close it. Positions are fractions of the screen and are converted on every use,
 * so a resolution change only needs to recompute them. isInActivePosition changes as soon as a
 * move begins, and the move methods report the change to the event manager and UIManager. A
 * disabled panel ignores both move methods until it is re-enabled.
 */
using UnityEngine;

public class CallInterface : MonoBehaviour
{
    /// <summary>
    /// Identifies this panel; each input handler switches on it to choose between toggling this
    /// panel and only closing it.
    /// </summary>
    public enum CallIFaceType
    {
        None,
        Inventory,
        Map,
        Objectives,
        Crafting,
        WeaponModules,
		Achievements,
		Waypoints
    }
    /// <summary>
    /// The three positions are normalized: x and y are fractions of Screen.width and Screen.height,
    /// and z is a local depth used as is. Scales are applied without conversion.
    /// </summary>
    public Vector3 AwayPosition;
    public Vector3 AwayScale;
    public Vector3 ActivePosition;
    public Vector3 ActiveScale;
    public Vector3 DisabledPosition;
    public float TransitionTime = 0.5f;
    public CallIFaceType objtype;
    
    
    /// <summary>
    /// Set as soon as a move toward the active position starts, not when it finishes.
    /// </summary>
    private bool isInActivePosition;
    /// <summary>
    /// While true, MoveToBackground and MoveToForeground return at once; only ReceivedDisable
    /// clears it.
    /// </summary>
    private bool isCurrentlyDisabled;
    /// <summary>
    /// Records whether the panel was away when it was disabled, so re-enabling returns it to the
    /// same place.
    /// </summary>
    private bool wasAway;
    
    
    
    /// <summary>
    /// The crafting panel's CallInterface, looked up by tag in Start for Inventory and
    /// WeaponModules panels only; it stays null for the other types.
    /// </summary>
    private CallInterface crafting;
    /// <summary>
    /// True between the start and completion callbacks of a move tween; a resolution change stops
    /// running tweens only while it is set.
    /// </summary>
    private bool IsTransitioning;

    void OnEnable()
    {
        events_manager.onPlayerPressingInventory += PressedInventory;
        events_manager.onPlayerCallingCrafting += PressedCrafting;
        events_manager.onPlayerPressingMap += PressedMap;
        events_manager.onDisablingCallInterface += ReceivedDisable;
        events_manager.onCallModuleInterface += this.HandleEvents_manageronCallModuleInterface;
        events_manager.onPlayerPressingAchievements += this.PressedAchievements;
        events_manager.TravelMenuCalled += this.TravelMenuCalled;
        events_manager.PlayerPressedEscape += this.OnPlayerPressedEscape;
        events_manager.ScreenResolutionChange += this.OnScreenResolutionChanged;
    }

    private void OnPlayerPressedEscape()
	{
		// Escape closes an open panel but never opens one.
		if (IsInActivePosition())
		{
			MoveToBackground();
		}
	}
	
	void TravelMenuCalled()
	{
        // Only the Waypoints panel reacts to the travel menu, toggling between open and away.
        switch (this.objtype)
        {
            case CallIFaceType.Waypoints:

                if (IsInActivePosition())
                {
                    MoveToBackground();
                }
                else
                {
                    MoveToForeground();
                }
                break;
            default:
        		break;
        }
	}

    void OnDisable()
    {
        events_manager.onPlayerPressingInventory -= PressedInventory;
        events_manager.onPlayerCallingCrafting -= PressedCrafting;
        events_manager.onPlayerPressingMap -= PressedMap;
		events_manager.onDisablingCallInterface -= ReceivedDisable;
        events_manager.onCallModuleInterface -= this.HandleEvents_manageronCallModuleInterface;
        events_manager.onPlayerPressingAchievements -= this.PressedAchievements;
        events_manager.TravelMenuCalled -= this.TravelMenuCalled;
        events_manager.PlayerPressedEscape -= this.OnPlayerPressedEscape;
        events_manager.ScreenResolutionChange -= this.OnScreenResolutionChanged;
    }

    void HandleEvents_manageronCallModuleInterface(bool open)
    {
        if (this.objtype == CallIFaceType.WeaponModules)
        {
            // An open crafting panel forces the weapon modules panel away, whatever open requests.
            // Otherwise open is applied only when it changes the state, so repeated requests start
            // no new tween.
            if (this.crafting != null && this.crafting.IsInActivePosition())
                this.MoveToBackground();
            else if (this.IsInActivePosition() && !open)
                this.MoveToBackground();
            else if (!this.IsInActivePosition() && open)
                this.MoveToForeground();
        }
    }


    // Use this for initialization
    void Start()
    {
        // FindGameObjectWithTag returns null when no object has the tag, and GetComponent on that
        // null would throw, so these two panel types need a CraftingTabGroup object in the scene.
        if (this.objtype == CallIFaceType.Inventory || this.objtype == CallIFaceType.WeaponModules)
            this.crafting = GameObject.FindGameObjectWithTag("CraftingTabGroup").GetComponent<CallInterface>();

        // Every panel starts at its away position and inactive; its scale stays as set in the
        // scene.
        this.transform.localPosition = this.NormalizedScreenSpaceToLocalSpace(this.AwayPosition);
        this.isInActivePosition = false;
    }

    public bool IsInActivePosition()
    {
        return this.isInActivePosition;
    }

    // callbacks for TweenEngine, so we can handle pausing while a transition is underway
    #region callbacks
    // this is so we can handle pausing over the top of interface transitions.  anyway, sets the flag that a transition is in progress
    void Started()
    {
        // Passed as the start callback of the move tweens only; the scale tweens pass no
        // callbacks, so only moves change this flag.
        this.IsTransitioning = true;
        events_manager.FireTransitionStarted(this.gameObject);
    }

    // when the transition is completed, UI will not be forced to stay open any more
    void Complete()
    {
        events_manager.FireTransitionComplete(this.gameObject);
        this.IsTransitioning = false;
    }
    #endregion
    #region transitions

    // Stop any running transforms and relayout the panel
    private void OnScreenResolutionChanged()
    {
        // Stops running tweens first so none of them drives the panel toward a position computed
        // for the old resolution. It then snaps to the position for the current state, checking
        // the disabled state first.
        if (this.IsTransitioning)
            TweenEngine.StopTweensFor(this.gameObject);

        if (this.isCurrentlyDisabled)
        {
            // The disabled case sets position only and keeps the current scale.
            this.transform.localPosition = this.NormalizedScreenSpaceToLocalSpace(this.DisabledPosition);
        }
        else if (IsInActivePosition())
        {
            this.transform.localScale = this.ActiveScale;
            this.transform.localPosition = this.NormalizedScreenSpaceToLocalSpace(ActivePosition);
        }
        else
        {
            this.transform.localScale = this.AwayScale;
            this.transform.localPosition = this.NormalizedScreenSpaceToLocalSpace(AwayPosition);
        }
    }
    
    // handle inventory button press
    void PressedInventory()
    {
        switch (this.objtype)
        {
            // The inventory button toggles the Inventory panel; the other listed types only close.
            // None and Waypoints panels ignore it.
            case CallIFaceType.Inventory:
                if (this.IsInActivePosition())
                    this.MoveToBackground();
                else
                    this.MoveToForeground();
                break;
            case CallIFaceType.WeaponModules:
                if (this.IsInActivePosition())
                    this.MoveToBackground();
                break;
            case CallIFaceType.Map:
            case CallIFaceType.Objectives:
            case CallIFaceType.Crafting:
			case CallIFaceType.Achievements:
                if (this.IsInActivePosition())
                    this.MoveToBackground();
                break;
        }
    }

    // handle crafting button press
    void PressedCrafting(GameObject player)
    {
        switch (this.objtype)
        {
            case CallIFaceType.Inventory:
                // Closes the inventory only when it is open and the crafting panel has left its
                // away position; the check compares exact local positions, using the crafting
                // panel's own conversion.
                if (this.IsInActivePosition() && this.crafting.transform.localPosition != this.crafting.NormalizedScreenSpaceToLocalSpace(this.crafting.AwayPosition))
                {
                    this.MoveToBackground();
                }
                else
                {
                    // Otherwise it always selects tab 0 and opens the inventory if it is not
                    // already open.
                    InventoryTabGroup tabGroup = this.GetComponent<InventoryTabGroup>();
                    tabGroup.TabClicked(0);

                    if (!this.IsInActivePosition())
                        this.MoveToForeground();
                }
                break;
            case CallIFaceType.WeaponModules:

                if (this.IsInActivePosition())
                    this.MoveToBackground();
                break;

            // Crafting toggles; WeaponModules, Map, Objectives and Achievements panels only close.
            case CallIFaceType.Crafting:

                if (this.IsInActivePosition())
                    this.MoveToBackground();
                else
                    this.MoveToForeground();
                break;

            case CallIFaceType.Map:
            case CallIFaceType.Objectives:
			case CallIFaceType.Achievements:
                if (this.IsInActivePosition())
                    this.MoveToBackground();
                break;
        }
    }
    
    // handle map button press
    void PressedMap()
    {
        switch (this.objtype)
        {
            // The map button toggles Map and Objectives panels alike; WeaponModules and Waypoints
            // panels ignore it.
            case CallIFaceType.Map:
            case CallIFaceType.Objectives:
                if (this.IsInActivePosition())
                    this.MoveToBackground();
                else
                    this.MoveToForeground();
                break;
            case CallIFaceType.Inventory:
            case CallIFaceType.Crafting:
			case CallIFaceType.Achievements:
                if (this.IsInActivePosition())
                    this.MoveToBackground();
                break;
        }
    }
	
	void PressedAchievements(GameObject player)
    {
        switch (this.objtype)
        {
            case CallIFaceType.Inventory:
            case CallIFaceType.Map:
            case CallIFaceType.Objectives:
            case CallIFaceType.Crafting:
                if (this.IsInActivePosition())
                    this.MoveToBackground();
                break;
			// Achievements toggles; the four types above only close, and WeaponModules and
			// Waypoints panels stay as they are.
			case CallIFaceType.Achievements:
                if (this.IsInActivePosition())
                    this.MoveToBackground();
                else
                    this.MoveToForeground();
                break;
        }
    }
    #endregion
    #region command processing

    // an interface UI has been set to be disabled, so we will move to an outside area and lock transitions.
    void ReceivedDisable(CallIFaceType thisOne, bool disabling)
    {
        // A disable message names a panel type; instances of any other type ignore it.
        if (thisOne != this.objtype)
            return;
            
        // The state checks make repeated disable or enable messages do nothing. Disabling tweens
        // only the position, not the scale, and leaves isInActivePosition unchanged, so after
        // re-enabling the flag still matches where the panel ends up.
        if (disabling && !this.isCurrentlyDisabled)
        {
            this.isCurrentlyDisabled = true;
            this.wasAway = !IsInActivePosition();
            var callback = new TweenEngine.TweenCallback(this.Complete);
            TweenEngine.Tween(TweenType.Move, this.gameObject, this.NormalizedScreenSpaceToLocalSpace(this.DisabledPosition), this.TransitionTime, TweenEaseType.Linear, TweenFlags.RelativeToParent | TweenFlags.UI, 0f, this.Started, null, callback);
        }
        else if(!disabling && this.isCurrentlyDisabled)
        {
            this.isCurrentlyDisabled = false;
            // wasAway picks the return target: a panel that was open comes back open.
            Vector3 position = this.wasAway ? this.AwayPosition : this.ActivePosition;
            var callback = new TweenEngine.TweenCallback(this.Complete);
            TweenEngine.Tween(TweenType.Move, this.gameObject, this.NormalizedScreenSpaceToLocalSpace(position), this.TransitionTime, TweenEaseType.Linear, TweenFlags.RelativeToParent | TweenFlags.UI, 0f, this.Started, null, callback);
        }
    }
    
    // move off to the background. don't fire offscreen transition flag if we're disabled
    private void MoveToBackground()
    {
        // A disabled panel stays where it is, and the request is dropped, not queued.
        if (this.isCurrentlyDisabled)
            return;
            
        var callback = new TweenEngine.TweenCallback(this.Complete);
        TweenEngine.Tween(TweenType.Move, this.gameObject, this.NormalizedScreenSpaceToLocalSpace(AwayPosition), this.TransitionTime, TweenEaseType.Linear, TweenFlags.RelativeToParent | TweenFlags.UI, 0f, this.Started, null, callback);
        TweenEngine.Tween(TweenType.Scale, this.gameObject, this.AwayScale, this.TransitionTime, TweenEaseType.Linear, TweenFlags.RelativeToParent | TweenFlags.UI, 0f, null, null, null);

        // The panel-change event and UIManager.PanelClosed run only on a change from active to
        // away, so closing an already closed panel does not report twice.
        if (this.IsInActivePosition())
        {
            events_manager.FireCallInterfacePanelChange(this.objtype, false);
            UIManager.PanelClosed();
        }
        this.isInActivePosition = false;
    }
    
    // move to the foreground. don't fire offscreen transition flag if
    // we're disabled.
    private void MoveToForeground()
    {
        if (this.isCurrentlyDisabled)
            return;
            
        var callback = new TweenEngine.TweenCallback(this.Complete);
        TweenEngine.Tween(TweenType.Move, this.gameObject, this.NormalizedScreenSpaceToLocalSpace(this.ActivePosition), this.TransitionTime, TweenEaseType.Linear, TweenFlags.RelativeToParent | TweenFlags.UI, 0f, this.Started, null, callback);
        TweenEngine.Tween(TweenType.Scale, this.gameObject, this.ActiveScale, this.TransitionTime, TweenEaseType.Linear, TweenFlags.RelativeToParent | TweenFlags.UI, 0f, null, null, null);
       
        // The panel-change event fires only on a change from away to active, but
        // UIManager.PanelOpened runs on every call that gets past the disabled check.
        if (!this.IsInActivePosition())
	        events_manager.FireCallInterfacePanelChange(this.objtype, true);
        UIManager.PanelOpened();
        this.isInActivePosition = true;
    }
    #endregion

    // translates normalized coords to the screen space so we don't have to futz when changing screen resolution (or aspect ratio)
    private Vector3 NormalizedScreenSpaceToLocalSpace(Vector3 position)
    {
        // change (0-1) values to screen space and break it apart because we don't want to manipulate the z value
        var computed = new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        // On a 1920x1080 screen, (0.5, 0.25, 3) becomes (960, 270, 3).
        return computed;
    }
}
