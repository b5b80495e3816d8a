/*
 * Drives a software cursor sprite whose screen position is built up each frame from mouse axis
 * deltas or gamepad sticks and clamped to the screen, while the hardware cursor stays hidden. Each
 * Update first moves that position in UpdateMouse. Outside loading and menus, processUpdate then
 * picks a target: a UI object from a ray through the UI camera or the gamepad-selected UI object,
 * otherwise a scene object from a camera ray, the weapon muzzle ray in GetGunTarget, or the
 * gamepad selection. ProcessObject uses that target to set the cursor animation, tooltip, label
 * and outline, and stores it in the static ObjectUnderCursor, which Interact reads when the
 * interact buttons are pressed. MouseHealth and the hacking handler get the first say over the
 * cursor state, and the static Instance exposes position and flags to other code.
 */
using UnityEngine;
using System.Linq;

public class Mouse : MonoBehaviour 
{
	/// <summary>
	/// World-space point under the cursor, recomputed in processUpdate from Camera.main; it keeps
	/// its last value while loading or menus skip processUpdate.
	/// </summary>
	public static Vector3 Position;
	
	/// <summary>
	/// Current cursor state; its integer value is what Sprite.Play receives, and processUpdate only
	/// replays it when it differs from the value at the start of the frame.
	/// </summary>
	public static MouseCursors Cursor;
	/// <summary>
	/// Target from the previous pass; UpdateOutline compares the new target against it before
	/// ProcessObject overwrites it, and Interact acts on it.
	/// </summary>
	public static DMObjectAccess ObjectUnderCursor;
	Transform SpriteTransform;
	public bool IsMainMenu;
	public tk2dSpriteAnimator Sprite;
	public MouseToolTip theToolTip;
	/// <summary>
	/// Cursor starts at the screen centre and is then moved only by UpdateMouse.
	/// </summary>
	float mouseX = Screen.width / 2;
	float mouseY = Screen.height / 2;	
	
	/// <summary>
	/// Depth used for the sprite's local position and returned by GetMousePosition.
	/// </summary>
	public float mouseZ = 1;
	/// <summary>
	/// Replaced in Awake by UpdateMouseSensitivity, which keeps it between 20 and 100.
	/// </summary>
	float mouseSensitivity = 35;
	
	public tk2dTextMesh mouseText;
	/// <summary>
	/// Second label, used only for the secondary gamepad object in processUpdate; hideMouseSprite
	/// disables it but showMouseSprite does not re-enable it.
	/// </summary>
	public tk2dTextMesh mouseTextAux;
	public MouseHealth mouseHealth;
    public HackingCursorHandler hackingCursorHandler;
	
	/// <summary>
	/// Found by the "UICamera" tag in Start; when it is null, no UI ray is cast and interfaceObject
	/// stays null under the mouse.
	/// </summary>
	Camera interfaceCamera;
	
	LayerMask sceneMask;
	LayerMask interfaceMask;
	DMObjectAccess interfaceObject;
	
	Transform playerTransform;
	PlayerMovement playerMovement;
	Player player;
	DamageableEntity playerEntity;
	
	/// <summary>
	/// Chooses GetAxisRaw over the smoothed GetAxis in UpdateMouse; read from preferences.
	/// </summary>
	bool mouseRawInput = false;
	/// <summary>
	/// While set and the mouse is the preferred control, the cursor is left unlocked and its
	/// position is copied from Input.mousePosition instead of being accumulated.
	/// </summary>
	bool mouseForcedHardware = false;

    public Transform MouseTextUIParent;

    public Transform MouseTextSceneParent;

    /// <summary>
    /// Local offset of the label under MouseTextUIParent when the target is a UI object.
    /// </summary>
    public Vector2 MouseTextUIPos = new Vector2(5f, -20f);

    /// <summary>
    /// Anchor the label had in Awake, restored when the label goes back to the UI parent after
    /// scene targets switched it to LowerCenter.
    /// </summary>
    private TextAnchor TextAnchorBackup;

	/// <summary>
	/// Set each pass from UpdateCursor through SetMouseInHotArea; while true, gamepad cursor speed
	/// drops from 40 to 5 per unit of stick input.
	/// </summary>
	private bool IsMouseInHotArea = false;
    public static bool HideMouseOnIronsight;

    /// <summary>
    /// Last Mouse to run Awake; cleared in OnDestroy, so the static helpers do nothing or return
    /// zero without one.
    /// </summary>
    public static Mouse Instance = null;

    // Awake
    private void Awake()
    {
        // Save singleton.
        Instance = this;

        // Store cached references.
        SpriteTransform = Sprite.transform;

        // Receive events.
        events_manager.onPlayerStarting += PlayerStarting;
        // Options can change at runtime; these handlers re-read the stored preferences.
        events_manager.MouseSensitivityOptionChange += OnMouseSensitivityOptionChange;
        events_manager.MouseRawInputOptionChange += OnMouseRawInputOptionChange;

        // Backup text anchor
        TextAnchorBackup = mouseText.anchor;

        // Initial code.
        UpdateMouseSensitivity();
        // Reads the stored preferences now, so the first frame already uses the saved sensitivity
        // and raw-input choice.
        UpdateMouseRawInputSetting();
	}

    // Player Starting
    void PlayerStarting(GameObject player)
    {
        // Until this event fires, playerMovement and player are null, so the ironsight check and
        // GetGunTarget skip their work.
        playerMovement = player.GetComponent<PlayerMovement>();
        playerEntity = player.GetComponentInChildren<DamageableEntity>();
        this.player = player.GetComponent<Player>();
    }

    // Start
    void Start()
    {
        // Start shows the closed aim animation; the first processUpdate with no target switches it
        // to AimOpen.
        Cursor = MouseCursors.AimClosed;
        Screen.showCursor = false;
        Sprite.Play((int)Cursor);

        // Scene rays hit every layer except 10 and 26; the same mask is used by the muzzle ray in
        // GetGunTarget.
        sceneMask = (1 << 10) | (1 << 26);
        sceneMask = ~sceneMask;
        // UI rays through interfaceCamera hit only layer 8.
        interfaceMask = 1 << 8;
        if (GameObject.FindGameObjectWithTag("UICamera"))
        {
            interfaceCamera = GameObject.FindGameObjectWithTag("UICamera").camera;
        }
        // Tooltip starts hidden until ProcessObject finds a target with a tooltip type that shows
        // one.
        theToolTip.DisableToolTip();
    }

    // OnDestroy
    private void OnDestroy()
    {
        // Clear singleton.
        Instance = null;
    }

    // Update
    void Update ()
    {
        // Runs before the early returns, so cursor lock and position keep updating during loading
        // and in menus.
        UpdateMouse();

        if(Game.GetPauseState() == Game.State.LoadingLevel)
        {
            hideMouseSprite();
            return;
        }

        // In menus no target is picked: the label is cleared, and the sprite is hidden for gamepad
        // or shown at the cursor with the open aim animation otherwise.
        if (IsMainMenu || MenuController.IsMenuOpen())
        {
            mouseText.text = string.Empty;
            mouseText.Commit();

            // Check if using gamepad.
            if (input_manager.PreferredControlMode == DMInputControlMode.GamePad)
            {
                // Hide mouse.
                hideMouseSprite();
            }
            else
            {
                mouseText.text = string.Empty;
                mouseText.Commit();

                SpriteTransform.localPosition = new Vector3(mouseX, mouseY, mouseZ);

                showMouseSprite();
                // Unlike processUpdate, this path calls Sprite.Play on every frame a menu is open.
                Cursor = MouseCursors.AimOpen;
                Sprite.Play((int)Cursor);
            }

            return;
        }

        // Hides everything first; processUpdate turns back on only what the current target needs.
        hideMouseSprite();
        processUpdate();
    }

    // Show mouse sprite
    private void showMouseSprite()
    {
        SpriteTransform.renderer.enabled = true;
        mouseText.renderer.enabled = true;
        mouseHealth.SetChildRenderersState(true);
        // Moves the health widget back to its Awake position; processUpdate moves it again under a
        // scene target later in the same pass.
        mouseHealth.ResetPosition();
    }

    // Hide mouse
    private void hideMouseSprite()
    {
        SpriteTransform.renderer.enabled = false;
        mouseText.renderer.enabled = false;
        // Also hides the secondary label, which only processUpdate turns back on.
        mouseTextAux.renderer.enabled = false;
        mouseHealth.SetChildRenderersState(false);
    }

    // Process update
    void processUpdate()
    {
        // Kept so Sprite.Play runs only when this pass changes the cursor state.
        MouseCursors cursorBackup = Cursor;

        // Set our position per the mouse (relative to the camera)
        Camera cam = Camera.main;
        // Uses the camera's distance from z 0 as the depth, so for a camera at z -10 looking along
        // +z the world point lands on the z 0 plane.
        Vector3 pos = new Vector3(mouseX, mouseY, -cam.transform.position.z);

        Mouse.Position = cam.ScreenToWorldPoint(pos);	
		// The sprite's local position is in screen pixels, which is why the rays below pass it
		// directly as a screen point.
		SpriteTransform.localPosition = new Vector3(mouseX, mouseY, mouseZ);

        // Check hiding on ironsights
        if (playerMovement != null && (playerMovement.IronSighted && HideMouseOnIronsight))
        {
            hideMouseSprite();

            ObjectUnderCursor = null;

            return;
        }

        // Check if using gamepad.
        if (!UIManager.IsAnyPanelOpen() && input_manager.PreferredControlMode == DMInputControlMode.GamePad)
        {
            // Hide mouse.
            hideMouseSprite();
        }
        else
        {
            showMouseSprite();
        }

        if (UIManager.IsAnyPanelOpen() && input_manager.PreferredControlMode == DMInputControlMode.GamePad)
        {
            // Cast gamepad selected object instead.
            interfaceObject = UIManager.ActiveGamepadUIObject;

            // Update position.
            if (interfaceObject != null)
            {
                Vector3 mouseSpriteAbovePosition = interfaceObject.transform.position;
                // Keeps the sprite's own depth so only its x and y follow the selected element.
                mouseSpriteAbovePosition.z = SpriteTransform.position.z;

                SpriteTransform.position = mouseSpriteAbovePosition;
            }
            else
            {
                hideMouseSprite();
            }

        }
        else
        {
            if (interfaceCamera == null)
            {
                interfaceObject = null;
            }
            else
            {
                // The mouse path casts through the UI camera; for gamepad without a panel this
                // still runs at the last stored cursor position.
                Ray interfaceRay = interfaceCamera.ScreenPointToRay(SpriteTransform.localPosition);
                interfaceObject = CastRay(interfaceRay, interfaceMask, interfaceCamera);
            }
        }

        // Cast raycast from world
        DMObjectAccess actualObject = null;
        // Set only in gamepad mode when both a gun target and a gamepad-selected object exist.
        DMObjectAccess secondaryObject = null;
        // Scene targets are only looked for when nothing in the UI was hit and no panel is open.
        if (interfaceObject == null && !UIManager.IsAnyPanelOpen())
        {
            // For gamepad, the entity in the muzzle line takes priority; the gamepad selection is
            // used as the primary target only when no gun target exists.
            if (input_manager.PreferredControlMode == DMInputControlMode.GamePad)
            {
                // Get gun target first.
                DMObjectAccess gunTarget = GetGunTarget();

                // Get DMObject via gamepad selection instead.
                DMObjectAccess gamepad = DMObjectAccess.CurrentGamepadObject;

                // Assign gun target if there's any.
                if (gunTarget != null)
                {
                    // Force gun target check first.
                    actualObject = gunTarget;

                    // Check gamepad if we can acces the selected object.
                    if (gamepad != null)
                    {
                        secondaryObject = gamepad;
                    }
                }
                else
                {
                    actualObject = gamepad;
                }
            }
            else
            {
                // For the mouse, a camera ray wins and the muzzle ray is used only if it finds no
                // interactive object.
                Ray sceneRay = Camera.main.ScreenPointToRay(SpriteTransform.localPosition);
                actualObject = CastRay(sceneRay, sceneMask, Camera.main);

                // When ready to interact with weapon.
                if(actualObject == null)
                {
                    actualObject = GetGunTarget();
                }
            }
        }

        // Check tooltip...
        ProcessObject(interfaceObject ?? actualObject);

        // Check outline.
        if (secondaryObject != null)
        {
            // Runs after ProcessObject, so it outlines the secondary object against the primary
            // target that was just stored; ObjectUnderCursor then becomes the secondary object,
            // which Interact will use.
            UpdateOutline(secondaryObject);

            // Get aux object.
            ObjectUnderCursor = secondaryObject;

            mouseTextAux.transform.parent = MouseTextSceneParent;
            // The bottom centre of the collider bounds (centre minus half height) is turned into
            // screen coordinates, and the label is placed 20 units below it.
            mouseTextAux.transform.localPosition = Camera.main.WorldToScreenPoint(
                                                secondaryObject.collider.bounds.center + (Vector3.down *
                                                secondaryObject.collider.bounds.extents.y));

            mouseTextAux.transform.Translate(new Vector3(0f, -20f, 0f));

            mouseTextAux.renderer.enabled = true;
            mouseTextAux.anchor = TextAnchor.LowerCenter;
            // The secondary flag sends the message into mouseTextAux instead of mouseText.
            TextEnabled(secondaryObject, true);
        }

        // Keep update on mouse health object
        Collider actualCollider = (actualObject != null) ? actualObject.collider : null;
        // The health widget and label are placed under the primary scene target, whether it came
        // from the camera ray, the muzzle ray or the gamepad.
        if (actualCollider != null)
        {
            // Hide mouse during gamepad controls.
            if(input_manager.PreferredControlMode == DMInputControlMode.GamePad)
            {
                // showMouseSprite turns on the label and health dots; the cursor sprite alone is
                // then switched off again, because the gamepad has no pointer.
                showMouseSprite();
                SpriteTransform.renderer.enabled = false;
            }

            mouseHealth.SetChildRenderersState(true);

            Vector3 pos2 = Camera.main.WorldToScreenPoint(
                                            actualCollider.bounds.center + (Vector3.down *
                                            actualCollider.bounds.extents.y)
                                            );
            // The health dots sit 10 units below the bottom edge of the target, and the label sits
            // 20 units below it.
            mouseHealth.transform.localPosition = new Vector3(pos2.x, pos2.y, 1f) + new Vector3(0f, -10f, 0f);

            mouseText.transform.parent = MouseTextSceneParent;
            mouseText.transform.localPosition = new Vector3(pos2.x, pos2.y, 1f);
            mouseText.transform.Translate(new Vector3(0f, -20f, 0f));

            mouseText.renderer.enabled = true;
            mouseText.anchor = TextAnchor.LowerCenter;
            mouseText.Commit();
        }
        else 
        {
            // Check interface render.
            if (interfaceObject != null)
            {
                // For UI targets the label returns to the UI parent at a fixed offset with its
                // original anchor.
                mouseText.transform.parent = MouseTextUIParent;
                mouseText.transform.localPosition = MouseTextUIPos;
                mouseText.anchor = TextAnchorBackup;
                mouseText.Commit();
            }
        }

        // Play cursor sprite if needed. (Saves lots of calls on the Play function).
        if (Cursor != cursorBackup)
        {
            // The animation restarts only on a state change; replaying every frame would keep
            // resetting it.
            Sprite.Play((int)Cursor);
        }

        // Check interaction

        // World interaction
        if (cInput.GetButtonDown("Fire2"))
        {
          // Fire2 always tries to interact; Fire1 does so only for a UI object while a panel is
          // open.
          Interact();
        }
        else
        {
            // Interface interaction
            if ((interfaceObject != null) && UIManager.IsAnyPanelOpen())
            {
                if (cInput.GetButtonDown("Fire1"))
                {
                    Interact();
                }
            }
        }
	}
	
	// Gun target
	DMObjectAccess GetGunTarget()
	{
        // No player or no weapon means there is no muzzle to cast from, so there is no gun target.
        if (player == null)
        {
            return null;
        }

        if (player.EquippedWeapon == null)
        {
            return null;
        }


        // The muzzle is the ray origin for both control modes.
        Transform muzzle 
            = player.EquippedWeapon.Model.weaponMuzzle;

        float distance;
        Vector3 direction;

        // Check control methods.
        if(input_manager.PreferredControlMode == DMInputControlMode.KBMouse)
        {
            // Direction where mouse is pointing.
            direction = Mouse.Position - muzzle.position;
            direction.Normalize();
        }
        else
        {
            // With gamepad, the ray follows the flashlight's local +x axis expressed in world
            // space.
            direction = player.EquippedWeapon.Model.Flashlight.transform.TransformDirection(new Vector3(1, 0, 0));
        }

        // Gun targets are found only within 25 world units of the muzzle.
        distance = 25f;

        Debug.DrawRay(muzzle.position, direction * distance, Color.magenta);

        // Perform raycast.
        RaycastHit hit;
        // Uses the scene mask, so layers 10 and 26 are skipped here as well.
        bool bHit = Physics.Raycast(muzzle.position, direction, out hit, distance, sceneMask);

        // Valid target?
        if (bHit)
        {
            // Any additional objects to outline as the DMObjectAccess is on the head but it still desirable
            // to show the outline on the geometry?
            DamageablePart damagablePart = hit.transform.GetComponent<DamageablePart>();
            // Only hits on a DamageablePart count; the accessor is taken from the part's owning
            // entity, so hitting any part returns that entity. Any other hit returns null.
            if (damagablePart != null)
            {
                DMObjectAccess damagablePartAccess
                    = damagablePart.entity.gameObject.GetComponent<DMObjectAccess>();

                return damagablePartAccess;
            }
        }

		return null;
	}
	
	// Interact
	void Interact()
	{
		// ObjectUnderCursor may be the secondary gamepad object set in processUpdate rather than
		// the tooltip target.
		if(ObjectUnderCursor == null)
			return;
		
	
        // World objects must pass the player check and all four object checks; GUI objects skip
        // both and only need a receiver.
        if (!ObjectUnderCursor.IsGUI)
        {
            // Skip if the player isn't allowed to interact.
            if (!playerMovement.IsInConditionToInteract())
            {
                return;
            }

            // Check DMObjectReceiver.
            if (ObjectUnderCursor.CurrentlyInteractive() &&
                ObjectUnderCursor.ActiveNow() &&
                ObjectUnderCursor.doesItQualify() &&
                ObjectUnderCursor.IsPlayerInRange())
            {
                DMObjectReceiver rec = ObjectUnderCursor.GetComponent<DMObjectReceiver>();

                if (rec != null)
                {
                    // An object with both a receiver and a click node triggers both, and
                    // FireInteract is raised once for each.
                    rec.beenCalled(false, false);

                    events_manager.FireInteract();
                }

                // Check interactions.
                TriggerV2_Node_Click condition =
                    ObjectUnderCursor.GetComponent<TriggerV2_Node_Click>();
                if (condition != null)
                {
                    condition.CallReceiver();

                    events_manager.FireInteract();
                }
            }
        }
        else
        {
            // Check abort receiver.
            DMObjectReceiver rec = ObjectUnderCursor.GetComponent<DMObjectReceiver>();

            // For GUI objects only the receiver is called; click nodes are ignored.
            if (rec != null)
            {
                rec.beenCalled(false, false);

                events_manager.FireInteract();
            }
        }
	}
	
	// Process object
	public void ProcessObject(DMObjectAccess obj)
	{
		// The cursor state and label are set before the tooltip, so the tooltip code sees this
		// pass's cursor.
		UpdateCursor(obj);
		
		if (obj != null) 
		{
            // Enemies and breakables use the health widget instead of the tooltip, and None shows
            // nothing.
            if (obj.ToolTipType == AccessType.None || 
                obj.ToolTipType == AccessType.Enemy ||
                obj.ToolTipType == AccessType.Breakable)
            {
				theToolTip.DisableToolTip();
            }
			else
            {
                // Tooltip types clear the cursor label so that only the tooltip text shows; the
                // tooltip is told whether the player is below full health.
                mouseText.text = string.Empty;
                mouseText.Commit();
				theToolTip.ProcessObject(obj, (playerEntity.Health < playerEntity.MaxHealth));
            }
		}
		else
		{
			theToolTip.DisableToolTip();
		}

        // Must run before the assignment below, because UpdateOutline compares against the
        // previous target.
        UpdateOutline(obj);

		ObjectUnderCursor = obj;
	}

    /// <summary>
    /// Shows the outline on a newly gained target, hides it on a lost one, and swaps it on a
    /// change; the same target again, or null twice, does nothing.
    /// </summary>
    void UpdateOutline(DMObjectAccess obj)
    {
        // Check outline
        if (ObjectUnderCursor == null && obj != null)
        {
            // New object, highlight.
            obj.ShowOutline();
        }

        if(ObjectUnderCursor != null && obj == null)
        {
	    	// Lost object, dehighlight.
	    	ObjectUnderCursor.HideOutline();
        }

        if (ObjectUnderCursor != null && obj != null && obj != ObjectUnderCursor)
        {
            // New object, change highlight.
            ObjectUnderCursor.HideOutline();
            obj.ShowOutline();
        }
    }

    // Used to setup the interaction data.
    void SetInteractCursor(DMObjectAccess obj)
    {
        // If the object is not currently interactive, the cursor is left unchanged; otherwise
        // range, activity and requirements choose InteractOn or InteractOff.
        if (obj.CurrentlyInteractive())
        {
            if (obj.IsPlayerInRange())
            {
                // Check requisites.
                if (obj.ActiveNow() && obj.doesItQualify())
                {
                    // We're ok
                    Cursor = MouseCursors.InteractOn;
                }
                else
                {
                    // Do nothing.
                    Cursor = MouseCursors.InteractOff;
                }
            }
            else
            {
                // Do nothing.
                Cursor = MouseCursors.InteractOff;
            }
        }
    }

	// Update cursor sprite.
	void UpdateCursor(DMObjectAccess obj)
	{
        // Check mouse health / shield first.
        bool bChange = mouseHealth.UpdateFromDMObject(obj, ref Cursor);
		
		// Hacking?
		if(!bChange)
        {
            // The hacking handler is consulted only when MouseHealth did not claim the cursor; a
            // true result from either skips the object checks below.
            bChange = hackingCursorHandler.UpdateCursorFromHacking(ref Cursor);
        }
		
		
		// If we have nothing on the mouse...
		TextEnabled(obj);
		
		// Setup mouse if under object
		if (obj != null && !bChange)
        {
			// Check object
			if (!UIManager.IsAnyPanelOpen())
            {
				
				// If interactives are present and the player is in range, show the interaction cursor.
				SetInteractCursor(obj);
				
				// Check if it's a DMObjectAction
				DMObjectAction objAction = obj.GetComponent<DMObjectAction>();
				// Breakable objects override the interaction cursor with closed aim, whichever of
				// the two flags marks them.
				if (objAction != null)
                {
					if (objAction.breakable)
                    {
						Cursor = MouseCursors.AimClosed;
                    }
                }
				
				DMObjectAccess objAccess = obj.GetComponent<DMObjectAccess>();
				if(objAccess != null)
                {
					if(objAccess.isbreakable)
                    {
						Cursor = MouseCursors.AimClosed;
                    }
                }
			}
			
			// Check panel: if dismantling or medkit
			if (UIManager.IsAnyPanelOpen()) 
			{
				// Set open by default
				Cursor = MouseCursors.AimOpen;
				
				// Check interact state
				if (obj.CurrentlyInteractive())
                {
					// With a panel open, open aim is the default, InteractOn is used for
					// interactive items, and the type checks below can override both.
					Cursor = MouseCursors.InteractOn;
                }
				
				// Check object type.
				if (obj.ToolTipType == AccessType.Dismantling) 
				{
					// Dismantling: a locked or short icon shows ToolOff, a sellable one shows
					// ToolOn, and any other status keeps the earlier choice.
					InventoryClickIconAction cIcon = obj.GetComponent<InventoryClickIconAction>();
					
					// Render wrench
					if (cIcon.iconStatus == sellableStatus.locked || cIcon.iconStatus == sellableStatus.insufficientQty)
						Cursor = MouseCursors.ToolOff;
					
					if (cIcon.iconStatus == sellableStatus.sellable)
						Cursor = MouseCursors.ToolOn;
				} 
				else if (obj.IsMedpack)
                {
					// Check player health
					if(playerEntity.Health < playerEntity.MaxHealth)
                    {
						// Medpacks are shown as usable only while the player is below max health.
						Cursor = MouseCursors.PackOn;
                    }
                    else
                    {
						Cursor = MouseCursors.PackOff;
                    }
                }
				else if(obj.IsCrafting)
                {
					// Crafting shows ToolOn only for craftable icons, and ToolOff for every other
					// status.
					CraftingClickIconAction cIcon = obj.GetComponent<CraftingClickIconAction>();
					
					// Render wrench
					if (cIcon.iconStatus == craftableStatus.craftable)
						Cursor = MouseCursors.ToolOn;
					else
						Cursor = MouseCursors.ToolOff;					
				}
			}
		}
		
		// If nothing present, render aim open by default.
		if (obj == null)
        {
			// No target always ends in open aim, which also marks the cursor as outside a hot area
			// in the call below.
			Cursor = MouseCursors.AimOpen;
        }

		// Alter mouse hot area state.
		SetMouseInHotArea(Cursor != MouseCursors.AimOpen);
	}

    // Came out of refactoring, hopefully it will get cleaned further.
    string GetMessage(DMObjectAccess obj)
    {
        // The first failing check supplies the text, in this order: enemy, not interactive, out of
        // range, inactive, requirements unmet, cooling down; otherwise the normal message.
        if (obj.IsEnemy)
        {
            return obj.Message;
        }

        if (!obj.CurrentlyInteractive())
        {
            return obj.Message;
        }

        if (!obj.IsPlayerInRange())
        {
            // The out-of-range text is shown only for mouse users; gamepad users get an empty
            // label.
            return (input_manager.PreferredControlMode == DMInputControlMode.GamePad)? string.Empty : obj.NotInRangeMessage;
        }

        if (!obj.ActiveNow())
        {
            return obj.InactiveMessage;
        }

        if (!obj.doesItQualify())
        {
            return obj.RequirementsMessage;
        }

        if (obj.CoolingDown())
        {
            return obj.CoolDownMessage;
        }

        return obj.Message;
    }

	// Text update.
	public void TextEnabled(DMObjectAccess obj, bool secondary = false)
	{
		// Specify mesh baessed on param.
        tk2dTextMesh mesh = mouseText;
		// UpdateCursor writes to the main label, and processUpdate uses the auxiliary one for the
		// secondary object.
		if(secondary)
        {
            mesh = mouseTextAux;
        }
		
        // Hacking?
        if(Cursor >= MouseCursors.Hacking1 && Cursor <= MouseCursors.Hacking5)
        {
            // Checks that the cursor state lies between the first and last hacking states in enum
            // order, so those states must stay consecutive.
            mesh.text = hackingCursorHandler.GetHackingText();
            mesh.Commit();
        }
        else
        {
		    // Never mind UI Panels, we have an interaction available and it's visible.
		    if (obj != null && 
			    (obj.CurrentlyInteractive() || obj.IsEnemy || obj.IsGUI))
            {
				// Enabled.
				mesh.text = (obj != null) ? GetMessage(obj) : string.Empty;
                mesh.Commit();
			    // obj is non-null on this path, so this always activates the label; the else
			    // branch clears the text but leaves the active state alone.
			    mesh.gameObject.SetActive(obj != null);
            }
		    else
            {
				mesh.text = string.Empty;
                mesh.Commit();
            }
        }
	}
	
	// Cast ray.
	DMObjectAccess CastRay(Ray ray, LayerMask mask, Camera cam)
	{
		RaycastHit hit;
		// Only the nearest hit on the mask is checked; if that hit is not interactive, the result
		// is null rather than an object further along the ray.
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask)) 
		{
			// Return any accessor.
			DMObjectAccess obj = hit.collider.gameObject.GetComponent<DMObjectAccess>();
			
			if (obj != null)
            {
				if(!obj.CurrentlyInteractive())
                {
                    obj = null;
                }
            }
			
			return obj;
		}
		
		return null;
	}
	
	// Get interface object
	public DMObjectAccess GiveInterfaceObject()
	{
		// Returns the UI target from the most recent processUpdate.
		return interfaceObject;
	}
	
	// Update mouse
	void UpdateMouse()
	{
		// Check pause state
		if ((Game.GetPauseState() == Game.State.PausedFully && !Screen.fullScreen) || mouseForcedHardware)
        {
            // The cursor is unlocked only when fully paused in windowed mode, or while the
            // hardware mouse is forced.
            Screen.lockCursor = false;
        }
        else
        {
            // Player gamepad seems to need the cursor locked all the time to work properly. 
            // The cursor would actually exit window!
            Screen.lockCursor = true;
        }

		Vector2 inputFallback = Vector2.zero;
		
		// Allow updating the mouse.
		if(mouseRawInput)
        {
			// Axis deltas are scaled by sensitivity; for example, a preference of 20 gives 36, so
			// a 0.5 delta moves 18 pixels.
			inputFallback = new Vector2(    Input.GetAxisRaw("Mouse X") * mouseSensitivity,
                                            Input.GetAxisRaw("Mouse Y") * mouseSensitivity);
        }
		else
        {
            inputFallback = new Vector2(Input.GetAxis("Mouse X") * mouseSensitivity,
                                            Input.GetAxis("Mouse Y") * mouseSensitivity);
        }

        // Change preferred control mode.
        if(inputFallback.x != 0 || inputFallback.y != 0)
        {
            // Any mouse motion switches the preferred control to keyboard and mouse, and the rest
            // of this pass uses that mode.
            input_manager.UpdatePreferredControlMode(DMInputControlMode.KBMouse);
        }

        // The forced hardware path ignores gamepad input and the accumulated position entirely.
        if (mouseForcedHardware && input_manager.PreferredControlMode == DMInputControlMode.KBMouse)
        {
            // Forced position.
            mouseX = Input.mousePosition.x;
            mouseY = Input.mousePosition.y;
        }
        else
        {
            Vector2 movement = Vector2.zero;

            switch(input_manager.PreferredControlMode)
            {
                case DMInputControlMode.KBMouse:
                    // Mouse manual input.
                    movement.x = inputFallback.x;
                    movement.y = inputFallback.y;
                    break;
                case DMInputControlMode.GamePad:
                    // If you're open UI, given control to the gamepad mouse.
                    if(UIManager.IsAnyPanelOpen())
                    {
                        // Get sensitivity
                        float gamepadSensitivity = GetGameControllerSensitivity();

                        // In panels both sticks move the cursor together; both at full tilt give
                        // 80 per frame at speed 40, or 10 in a hot area.
                        movement.x = input_manager.GamePad.Aim.x * gamepadSensitivity 
                                                    + input_manager.GamePad.Move.x * gamepadSensitivity;

                        movement.y = input_manager.GamePad.Aim.y * gamepadSensitivity
                                                    + input_manager.GamePad.Move.y * gamepadSensitivity;
                    }
                    else if (!MenuController.IsMenuOpen() && player != null && player.IsAimingTeleport)
                    {
                        // Get sensitivity
                        float gamepadSensitivity = GetGameControllerSensitivity();

                        movement.x = input_manager.GamePad.Move.x * gamepadSensitivity;
                        movement.y = input_manager.GamePad.Move.y * gamepadSensitivity;
                    }
                    break;
            }

            // Keeps the cursor within 0 to the screen size, inclusive, on each axis.
            mouseX = Mathf.Clamp(mouseX + movement.x, 0, Screen.width);
            mouseY = Mathf.Clamp(mouseY + movement.y, 0, Screen.height);
        }

		// Hidden again every frame, so the hardware cursor stays off.
		Screen.showCursor = false;
	}

    void OnMouseSensitivityOptionChange()
    {
        UpdateMouseSensitivity();
    }

    void UpdateMouseSensitivity()
    {
        int mouseSensitivityPref = IWPrefs.GetInt("MouseSensitivity", 20);
        // Maps a 0 to 100 preference onto 20 to 100: the default 20 gives 20 + 80 × 0.2 = 36, and
        // Lerp clamps values outside that range.
        mouseSensitivity = Mathf.Lerp(20.0f, 100.0f, (float)mouseSensitivityPref / 100);
    }

    void OnMouseRawInputOptionChange()
    {
        UpdateMouseRawInputSetting();
    }

    void UpdateMouseRawInputSetting()
    {
        // Raw input is on unless the preference says otherwise.
        mouseRawInput = (IWPrefs.GetBool("MouseRawInput", true));
    }

    public static Vector3 GetMousePosition()
    {
        // Returns the software cursor in screen pixels plus its depth, or zero when no Mouse
        // exists.
        if (Instance == null)
        {
            return Vector3.zero;
        }

        return new Vector3(Instance.mouseX, Instance.mouseY, Instance.mouseZ);
    }

    public static void SetForcedHardwareMouse(bool bEnable)
    {
        if (Instance != null)
        {
            // Read in UpdateMouse on the next frame; ignored when no Mouse exists.
            Instance.mouseForcedHardware = bEnable;
        }
    }

	public static void SetMouseInHotArea(bool bHot)
    {
        if (Instance != null)
        {
            // Called by UpdateCursor every pass, so a value set from elsewhere lasts only until
            // the next pass.
            Instance.IsMouseInHotArea = bHot;
        }
    }

	private float GetGameControllerSensitivity()
	{
		// Multiplier per unit of stick input for gamepad cursor movement: slow over hot targets
		// and fast elsewhere.
		if(IsMouseInHotArea)
			return 5f;
		else
			return 40f;
	}
}
