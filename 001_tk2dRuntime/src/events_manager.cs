/*
 * Central static event hub: gameplay, input, UI, options and pickup code fire named events by
 * calling small static raiser methods here, and listeners subscribe with += to react, so a sender
 * needs no reference to its listeners. C# lets only the declaring class invoke an event, so these
 * raiser methods are the only way other code can fire these events. Most raisers test the event
 * for null first, which makes a call with no subscribers do nothing; the rest invoke it directly
 * and need at least one subscriber attached beforehand. Handlers run synchronously on the caller's
 * thread in subscription order, and because the events are static they stay registered across
 * scene loads until removed with -=. A few raisers go beyond forwarding their arguments: one
 * stores a per-level flag in WorldState before raising, one event starts with a handler already
 * attached, and the gamepad-stick raiser drops calls that come too soon after the last one it
 * passed on.
 */
using UnityEngine;
using static DarkMatterEnums;

/// <summary>
/// Holds no instance state: every event, field and method is static, and the delegate types and the
/// enum are nested types used as events_manager.X from outside.
/// </summary>
public class events_manager
{
    /// <summary>
    /// Each block below follows the same shape: a delegate type that fixes the handler signature, a
    /// static event of that type, and a raiser that forwards its arguments unchanged.
    /// </summary>
    public delegate void CraftableUnlockedDelegate(craftables c);
    public static event CraftableUnlockedDelegate CraftableUnlocked;
    /// <summary>
    /// A null event means nobody has subscribed; the check makes the raise a no-op in that case
    /// rather than an exception.
    /// </summary>
    public static void FireCraftableUnlocked(craftables c)
    {
        if (CraftableUnlocked != null)
        {
            CraftableUnlocked(c);
        }
    }

    public delegate void CraftableCraftDelegate(craftables cra);
    public static event CraftableCraftDelegate CraftableCraft;
    /// <summary>
    /// Invokes CraftableCraft with no null check, so at least one handler must be attached before
    /// this runs, or invoking the null delegate throws NullReferenceException.
    /// </summary>
    public static void CraftCraftable(craftables craftable)
    {
        CraftableCraft(craftable);
    }

    public delegate void DoorKillDelegate();
    public static event DoorKillDelegate DoorKill;
    /// <summary>
    /// Takes no arguments, so handlers learn only that it happened and must fetch any other state
    /// themselves.
    /// </summary>
    public static void FireDoorKill()
    {
        if (DoorKill != null)
        {
            DoorKill();
        }
    }

    public delegate void ObjectiveManagerLoadedDelegate();
    /// <summary>
    /// The event is spelled ObjectiveManagedLoaded, unlike its delegate type; subscribers and the
    /// raiser must use this exact spelling.
    /// </summary>
    public static event ObjectiveManagerLoadedDelegate ObjectiveManagedLoaded;
    public static void FireObjectiveManagedLoaded()
    {
        if (ObjectiveManagedLoaded != null)
        {
            ObjectiveManagedLoaded();
        }
    }

    public delegate void ZoomInOnShipmapDelegate(string levelName);
    public static event ZoomInOnShipmapDelegate ZoomInOnShipmap;
    /// <summary>
    /// The level name string is passed through untouched; no lookup or validation happens here.
    /// </summary>
    public static void FireZoomInOnShipmap(string levelName)
    {
        if (ZoomInOnShipmap != null)
        {
            ZoomInOnShipmap(levelName);
        }
    }

    public delegate void ZoomInOnLocalmapDelegate();
    public static event ZoomInOnLocalmapDelegate ZoomInOnLocalmap;
    public static void FireZoomInOnLocalmap()
    {
        if (ZoomInOnLocalmap != null)
        {
            ZoomInOnLocalmap();
        }
    }

    public delegate void ObjectiveSelectedDelegate(int objectiveId);
    public static event ObjectiveSelectedDelegate ObjectiveSelected;
    /// <summary>
    /// The objective id is forwarded as given; this class does not check that it refers to a known
    /// objective.
    /// </summary>
    public static void FireObjectiveSelected(int objectiveId)
    {
        if (ObjectiveSelected != null)
        {
            ObjectiveSelected(objectiveId);
        }
    }

    public delegate void ModuleRemovedDelegate(Vector3 p, WeaponModuleType type);
    public static event ModuleRemovedDelegate ModuleRemoved;
    /// <summary>
    /// Carries the world position and the module type of the removed module; raised separately from
    /// ModuleAdded, so firing one never fires the other.
    /// </summary>
    public static void FireModuleRemoved(Vector3 p, WeaponModuleType type)
    {
        if (ModuleRemoved != null)
        {
            ModuleRemoved(p, type);
        }
    }

    public delegate void ModuleAddedDelegate(Vector3 origin, WeaponModuleType type, int slot, int spriteId);
    public static event ModuleAddedDelegate ModuleAdded;
    /// <summary>
    /// Unlike removal, addition also passes the slot index and a sprite id, giving handlers enough
    /// to place and draw the new module.
    /// </summary>
    public static void FireModuleAdded(Vector3 origin, WeaponModuleType type, int slot, int spriteId)
    {
        if (ModuleAdded != null)
        {
            ModuleAdded(origin, type, slot, spriteId);
        }
    }

    public delegate void HealthRestoredDelegate(float amount);
    public static event HealthRestoredDelegate HealthRestored;
    /// <summary>
    /// The amount is forwarded as a float without clamping, so handlers see whatever value the
    /// caller passed, including zero or negatives.
    /// </summary>
    public static void FireHealthRestored(float amount)
    {
        if (HealthRestored != null)
        {
            HealthRestored(amount);
        }
    }

    public delegate void GibDelegate(Vector3 position, float size, GibType type);
    public static event GibDelegate Gibbed;
    /// <summary>
    /// Position, size and GibType travel together in one call, so a single handler receives
    /// everything it needs for one gib event.
    /// </summary>
    public static void FireGibbed(Vector3 position, float size, GibType type)
    {
        if (Gibbed != null)
        {
            Gibbed(position, size, type);
        }
    }

    //---------------------------------------
    public delegate void TeleportationDeviceAcquiredDelegate();
    /// <summary>
    /// Separate from PlayerPickedUpTeleportationDevice further down; raising one leaves the other's
    /// subscribers uncalled.
    /// </summary>
    public static event TeleportationDeviceAcquiredDelegate TeleportationDeviceAcquired;
    public static void FireTeleportationDeviceAcquired()
    {
        if (TeleportationDeviceAcquired != null)
        {
            TeleportationDeviceAcquired();
        }
    }

    public delegate void TeleportSuccessfulDelegate(Vector3 oldPosition, Vector3 newPosition, float cooldown);
    /// <summary>
    /// The event is named Teleport although its delegate type is TeleportSuccessfulDelegate; it
    /// carries both the start and end positions plus the cooldown to apply.
    /// </summary>
    public static event TeleportSuccessfulDelegate Teleport;
    public static void FireTeleport(Vector3 oldPosition, Vector3 newPosition, float cooldown)
    {
        if (Teleport != null)
        {
            Teleport(oldPosition, newPosition, cooldown);
        }
    }

    public delegate void TeleportDeniedDelegate();
    public static event TeleportDeniedDelegate TeleportDenied;
    /// <summary>
    /// The counterpart of FireTeleport for a refused teleport; it passes no positions, only the
    /// fact of refusal.
    /// </summary>
    public static void FireTeleportDenied()
    {
        if (TeleportDenied != null)
        {
            TeleportDenied();
        }
    }

    public delegate void TravelMenuCalledDelegate();
    public static event TravelMenuCalledDelegate TravelMenuCalled;
    public static void FireTravelMenuCalled()
    {
        if (TravelMenuCalled != null)
        {
            TravelMenuCalled();
        }
    }

    public delegate void UpdateHUDDelegate(Inventory inventory, Weapon weapon, DamageableEntity health, bool reloading);
    public static event UpdateHUDDelegate UpdateHUD;
    /// <summary>
    /// Inventory, weapon, health holder and reloading flag are delivered together in one call
    /// instead of as four separate events.
    /// </summary>
    public static void FireUpdateHUD(Inventory inventory, Weapon weapon, DamageableEntity health, bool reloading)
    {
        if (UpdateHUD != null)
        {
            UpdateHUD(inventory, weapon, health, reloading);
        }
    }

    /// <summary>
    /// This one delegate type backs three events: ItemAddedToInventory, ItemRemovedFromInventory
    /// and InventoryUpdated.
    /// </summary>
    public delegate void UpdateInventoryDelegate(Item item);
    public static event UpdateInventoryDelegate ItemAddedToInventory;
    public static void FireItemAddedToInventory(Item item)
    {
        if (ItemAddedToInventory != null)
        {
            ItemAddedToInventory(item);
        }
    }

    /// <summary>
    /// Shares UpdateInventoryDelegate with ItemAddedToInventory but is a separate event, so
    /// listeners subscribe to adds and removals independently.
    /// </summary>
    public static event UpdateInventoryDelegate ItemRemovedFromInventory;
    public static void FireItemRemovedFromInventory(Item item)
    {
        if (ItemRemovedFromInventory != null)
        {
            ItemRemovedFromInventory(item);
        }
    }

    public delegate void MakeMapLevelVisableDelegate(string levelName);
    public static event MakeMapLevelVisableDelegate MapLevelVisable;
    /// <summary>
    /// The only raiser here that writes state: it saves the flag first, so the flag is stored even
    /// when no handler is subscribed.
    /// </summary>
    public static void MakeMapLevelVisible(string levelName)
    {
        // The key is built by appending a fixed suffix to the level name; for levelName "Deck1"
        // the bool true is saved under "Deck1_VisableInMap".
        WorldState.Instance.SaveBoolState(levelName + "_VisableInMap", true);

        if (MapLevelVisable != null)
        {
            MapLevelVisable(levelName);
        }
    }

    /// <summary>
    /// Declared for the two-argument InventoryUpdate event below; the nearby InventoryUpdated event
    /// instead uses the one-argument UpdateInventoryDelegate.
    /// </summary>
    public delegate void UpdateInventoryDetailsDelegate(Item item, Inventory inventory);
    /// <summary>
    /// Note the near-identical names: InventoryUpdated takes only the Item, while InventoryUpdate
    /// also takes the Inventory it belongs to.
    /// </summary>
    public static event UpdateInventoryDelegate InventoryUpdated;
    public static void FireInventoryUpdated(Item item)
    {
        if (InventoryUpdated != null)
        {
            InventoryUpdated(item);
        }
    }
    /// <summary>
    /// Raised only by FireInventoryUpdate; firing FireInventoryUpdated does not reach these
    /// subscribers.
    /// </summary>
    public static event UpdateInventoryDetailsDelegate InventoryUpdate;
    public static void FireInventoryUpdate(Item item, Inventory inventory)
    {
        if (InventoryUpdate != null)
        {
            InventoryUpdate(item, inventory);
        }
    }

    //--------------------------------------------
    public delegate void EquipWeaponDelegate(Weapon weapon);
    public static event EquipWeaponDelegate WeaponEquipped;
    /// <summary>
    /// Forwards the weapon reference itself, so handlers see the same object the caller holds.
    /// </summary>
    public static void FireWeaponEquipped(Weapon weapon)
    {
        if (WeaponEquipped != null)
        {
            WeaponEquipped(weapon);
        }
    }
    //--------------------------------------------

    public delegate void SwitchToAmmoDelegate(Ammo ammo);
    public static event SwitchToAmmoDelegate SwitchToAmmo;
    /// <summary>
    /// Raises SwitchToAmmo with no null check, so a handler must already be subscribed or the call
    /// throws NullReferenceException.
    /// </summary>
    public static void UseThisAmmo(Ammo ammo)
    {
        SwitchToAmmo(ammo);
    }
    //--------------------------------------------

    public delegate void FlashlightMovementDelegate(Vector3 position, Vector3 direction, bool on);
    public static event FlashlightMovementDelegate FlashlightMoved;
    /// <summary>
    /// The on flag rides along with each position and direction update, so one event covers moving
    /// the light and reporting whether it is lit.
    /// </summary>
    public static void FireFlashlightMoved(Vector3 position, Vector3 direction, bool on){
        if(FlashlightMoved != null){
            FlashlightMoved(position, direction, on);
        }
    }
	//--------------------------------------------

    public delegate void systemPing(GameObject arguments);
    /// <summary>
    /// The event is named flushUI and is raised only through refreshUI; its delegate type is
    /// systemPing.
    /// </summary>
    public static event systemPing flushUI;
    /// <summary>
    /// Invokes flushUI directly; it needs at least one subscriber, or invoking the null delegate
    /// throws NullReferenceException.
    /// </summary>
    public static void refreshUI(GameObject arguments) {
        flushUI(arguments);
    }
    //--------------------------------------------
public delegate void playerDidSth(GameObject thisPlayer);

/// <summary>
/// These seven events share the playerDidSth signature and pass the player's GameObject to
/// handlers.
/// </summary>
public static event playerDidSth onPlayerStarting;
public static event playerDidSth onPlayerDeath;
public static event playerDidSth onPlayerFindingFlashLight;
public static event playerDidSth onPlayerFindingWeapon;
public static event playerDidSth onPlayerCallingCrafting;
public static event playerDidSth onPlayerPressingUseHealth;
public static event playerDidSth onPlayerPressingAchievements;

public delegate void onCallModuleInterfaceEvent(bool activate);
/// <summary>
/// Raised by CallModuleInterface further down, which guards it with a null check.
/// </summary>
public static event onCallModuleInterfaceEvent onCallModuleInterface;

/// <summary>
/// This raiser and the next three invoke their events without a null check, so each needs a
/// subscriber in place before it is called.
/// </summary>
public static void playerSetupComplete(GameObject thisPlayer) {
	onPlayerStarting(thisPlayer);
	}
public static void playerDied(GameObject thisPlayer) {
	onPlayerDeath(thisPlayer);
	}
public static void playerFoundFlashLight(GameObject thisPlayer) {
	onPlayerFindingFlashLight(thisPlayer);
	}
public static void playerFoundWeapon(GameObject thisPlayer) {
	onPlayerFindingWeapon(thisPlayer);
	}
    /// <summary>
    /// Invokes onPlayerPressingUseHealth directly, unlike FirePlayerPressedUseHealthPack further
    /// down, which raises a different, null-checked event.
    /// </summary>
    public static void playerPressedUseHealth(GameObject thisPlayer)
{
    onPlayerPressingUseHealth(thisPlayer);
}
/// <summary>
/// Unlike its unchecked neighbours, this raiser tolerates having no subscribers.
/// </summary>
public static void playerCalledCrafting(GameObject thisPlayer)
{
    if (onPlayerCallingCrafting != null)
    {
        onPlayerCallingCrafting(thisPlayer);
    }
}

/// <summary>
/// Takes no player and passes null as the GameObject, so handlers of onPlayerPressingAchievements
/// must not dereference their argument; with no subscriber the call throws NullReferenceException.
/// </summary>
public static void playerPressedAchievements()
{
    onPlayerPressingAchievements(null);
}

 #region MovementStateStuffs
    public delegate void movementStateChanged(GameObject thePlayer, PlayerEnums.PlayerState newState);
    public static event movementStateChanged onPlayerMovementStateChanged;
    /// <summary>
    /// Passes the new state only; handlers that need the previous state must remember it
    /// themselves.
    /// </summary>
    public static void playerMovementStateChanged(GameObject thisPlayer, PlayerEnums.PlayerState newState)
    {
        if (onPlayerMovementStateChanged != null)
        {
            onPlayerMovementStateChanged(thisPlayer, newState);
        }
    }
#endregion
//-----------------------------------------------------
//--------------WORLDSTUFFS------------------
public delegate void levelOperation(string thisLevel);
/// <summary>
/// The field initializer subscribes Game.LoadLevel at class load, so this event starts with one
/// handler; extra handlers added later run after it, in subscription order.
/// </summary>
public static event levelOperation loadLevelNormally = Game.LoadLevel;

public delegate void objectReports(Transform thisObject);
/// <summary>
/// These four events share objectReports and pass a Transform rather than a GameObject.
/// </summary>
public static event objectReports startingSpawnRegistered;
public static event objectReports onPlayerFlickingSwitch;
public static event objectReports onWeaponBecomingActive;
public static event objectReports onPortalBeingused;

/// <summary>
/// The only null-checked raiser in this group; a spawn reported before anyone listens is silently
/// dropped, not queued.
/// </summary>
public static void startingSpawnReady(Transform thisIsIt) {
	if (startingSpawnRegistered != null) {
	startingSpawnRegistered(thisIsIt);
		}
	}

/// <summary>
/// Raises onPlayerFlickingSwitch with no null check, so it needs a subscriber.
/// </summary>
public static void playerFlickedThisSwitch(Transform thisSwitch) {
	onPlayerFlickingSwitch(thisSwitch);}

/// <summary>
/// Forwards the weapon's Transform to onWeaponBecomingActive; unchecked, so a handler must be
/// attached.
/// </summary>
public static void playerSwitchedWeapons(Transform thisWeapon) {
	onWeaponBecomingActive(thisWeapon);
	}
//--------------------------------------------
public static event playerDidSth onPlayerEnteringDoor;
/// <summary>
/// Entering and exiting are separate events, each raised by its own method below.
/// </summary>
public static event playerDidSth onPlayerExitingDoor;
public static event playerDidSth onCommandFailing;

/// <summary>
/// Invoked directly; throws NullReferenceException unless something subscribes to
/// onPlayerEnteringDoor first.
/// </summary>
public static void playerEnteredDoor(GameObject thisPlayer) {
	onPlayerEnteringDoor(thisPlayer);}
/// <summary>
/// Typed playerDidSth, but its only raiser, ForceFlashlightOff, always passes null for the
/// GameObject.
/// </summary>
public static event playerDidSth onForcingFlashlightOff;
/// <summary>
/// Unchecked raise: a subscriber to onPlayerExitingDoor must exist before this is called.
/// </summary>
public static void playerExitedDoor(GameObject thisPlayer) {
	onPlayerExitingDoor(thisPlayer);}
/// <summary>
/// Unchecked raise of onCommandFailing, with the same subscriber requirement.
/// </summary>
public static void playerCommandFailed(GameObject thisPlayer) {
	onCommandFailing(thisPlayer);}

/// <summary>
/// Handlers receive a null GameObject; the null check makes the call harmless when nothing listens.
/// </summary>
public static void ForceFlashlightOff()
{
    if (onForcingFlashlightOff != null)
    {
        onForcingFlashlightOff(null);
    }
}

/// <summary>
/// Raises onPlayerUsingAmmoBox, declared just below; C# allows use before declaration within a
/// class. No null check, so a subscriber is required.
/// </summary>
public static void playerUsedAmmoBox() {
	onPlayerUsingAmmoBox();
}

public delegate void thatHappened();
public static event thatHappened onPlayerUsingAmmoBox;

public delegate void newCameraPath(Vector3[] thisSequence, float transitionTime);
/// <summary>
/// Handlers receive the caller's array object itself, since arrays are reference types, so later
/// changes to it by the caller stay visible to them.
/// </summary>
public static event newCameraPath onNewCameraPath;

/// <summary>
/// Raises onDisablingCallInterface, declared further down, without a null check, so a handler must
/// be attached.
/// </summary>
public static void DisablingCallInterface(CallInterface.CallIFaceType theType, bool disabling)
{
    onDisablingCallInterface(theType, disabling);
}

/// <summary>
/// The open flag is forwarded as the handler's activate argument; with no subscribers nothing
/// happens.
/// </summary>
public static void CallModuleInterface(bool open)
{
    if (onCallModuleInterface != null)
    {
       
        onCallModuleInterface(open);
		
    }
}

public delegate void DisableUIInterface(CallInterface.CallIFaceType thisOne, bool disabling);

public static event DisableUIInterface onDisablingCallInterface;
/// <summary>
/// Null-checked raise of onUpdateWeaponModule, which is declared after this method.
/// </summary>
public static void UpdateWeaponModuleCall(Weapon weapon, WeaponModule module, bool enabled)
{
    if (onUpdateWeaponModule != null)
    {
        onUpdateWeaponModule(weapon, module, enabled);
    }
}

public delegate void UpdateWeaponModule(Weapon weapon, WeaponModule module, bool enabled);

public static event UpdateWeaponModule onUpdateWeaponModule;


//---------------ENEMIES-----------
public delegate void enemyReporting(GameObject thisGameObject);

/// <summary>
/// Carries the full impact context in nine arguments, from geometry through ammo details to the
/// Transform hit, so handlers need no further lookup.
/// </summary>
public delegate void impactEvent(Vector3 impactPoint, Vector3 impactNormal, Vector3 incomingVector, EntityTypes thisEntity, AmmoEffects thisAmmoEffect, AmmoTypes ammoType, ImpactOrigins thisOrigin, bool isDamageable, Transform targetTranny);

/// <summary>
/// Both enemy events pass the enemy's GameObject and are raised without null checks by the methods
/// below.
/// </summary>
public static event enemyReporting enemyDestroyed;
public static event enemyReporting enemyEnraged;
public static event impactEvent weaponImpactHere;

/// <summary>
/// Requires a subscriber to enemyDestroyed; with none, invoking it throws NullReferenceException.
/// </summary>
public static void thisEnemyWasDestroyed(GameObject thisEnemy){
	enemyDestroyed(thisEnemy);
	}

/// <summary>
/// Same requirement for enemyEnraged.
/// </summary>
public static void thisEnemyWasEnraged(GameObject thisEnemy)
{
	enemyEnraged(thisEnemy);
	}

/// <summary>
/// Works with no outside subscribers because loadLevelNormally starts with Game.LoadLevel attached;
/// only if every handler, including that one, is removed with -= does this throw.
/// </summary>
public static void justLoadThisLevel(string levelName)
{
    loadLevelNormally(levelName);
}
	
/// <summary>
/// Raises onPortalBeingused, spelled as declared, with no null check.
/// </summary>
public static void doorWasUsed(Transform thisDoor)
	{
		onPortalBeingused(thisDoor);
	}

/// <summary>
/// Invoked directly, so a listener on onNewCameraPath must be attached or the call throws.
/// </summary>
public static void cameraFollowThis(Vector3[] thisPath, float theseTimes)
{
    onNewCameraPath(thisPath, theseTimes);
}
/// <summary>
/// All nine arguments are forwarded in the same order, so callers must match the impactEvent
/// parameter order exactly; no null check.
/// </summary>
public static void weaponHitHere(Vector3 impactPoint, Vector3 impactNormal, Vector3 incomingVector, EntityTypes thisEntity, AmmoEffects thisAmmo, AmmoTypes ammoType, ImpactOrigins thisOrigin, bool isDamageable, Transform trannyTarget)
{
    weaponImpactHere(impactPoint, impactNormal, incomingVector, thisEntity, thisAmmo, ammoType, thisOrigin, isDamageable, trannyTarget);
}

public delegate void shakingCamera(float intensityMultiplier, float duration);
public static event shakingCamera cameraShakeTriggered;

/// <summary>
/// Null-checked, so a shake requested with no camera listener does nothing.
/// </summary>
public static void shakeCamera(float multi, float duration)
{
    if (cameraShakeTriggered != null)
    {
        cameraShakeTriggered(multi, duration);
    }
}
       //--------------PICKUPS AND STUFF------------------------//-

public delegate void UsedMedpackDelegate(HealthPack pack);
public static event UsedMedpackDelegate UsedMedpack;
/// <summary>
/// Forwards the HealthPack object; separate from PlayerPickedUpHealthPack, which carries
/// HealthPackSettings instead.
/// </summary>
public static void FireUsedMedpack(HealthPack pack)
{
    if (UsedMedpack != null)
    {
        UsedMedpack(pack);
    }
}

public delegate void UpdateResourcesDelegate(ResourceType resourceType, int quantity);
public static event UpdateResourcesDelegate ResourcesUpdated;
/// <summary>
/// The quantity is passed as given; whether it is a total or a change is left to sender and
/// handlers, since nothing here computes it.
/// </summary>
public static void FireResourcesUpdated(ResourceType resourceType, int quantity)
{
    if (ResourcesUpdated != null)
    {
        ResourcesUpdated(resourceType, quantity);
    }
}

public delegate void TransitionDelegate(GameObject go);
/// <summary>
/// Start and completion share one delegate type but are separate events; nothing here enforces that
/// Started precedes Completed.
/// </summary>
public static event TransitionDelegate TransitionCompleted;
public static event TransitionDelegate TransitionStarted;

public static void FireTransitionComplete(GameObject go)
{
    if (TransitionCompleted != null)
    {
        TransitionCompleted(go);
    }
}
public static void FireTransitionStarted(GameObject go)
{
    if (TransitionStarted != null)
    {
        TransitionStarted(go);
    }
}

public delegate void UIChangeDelegate();
/// <summary>
/// No payload, so listeners must re-read whatever UI state they care about.
/// </summary>
public static event UIChangeDelegate UIChangedEvent;
public static void UIChanged()
{
    if (UIChangedEvent != null)
    {
        UIChangedEvent();
    }
}

public delegate void PlayerSpawnedDelegate();
/// <summary>
/// Distinct from onPlayerStarting, which carries the player GameObject; raising one does not raise
/// the other.
/// </summary>
public static event PlayerSpawnedDelegate PlayerSpawned;
public static void FirePlayerSpawned()
{
    if (PlayerSpawned != null)
    {
        PlayerSpawned();
    }
}

public delegate void StaminaChangedDelegate(float percentage, bool coolingDown);
public static event StaminaChangedDelegate StaminaChanged;
/// <summary>
/// The method name says StaminaBar but it raises StaminaChanged; the percentage is not clamped
/// here.
/// </summary>
public static void FireStaminaBarChanged(float percentage, bool coolingDown)
{
    if (StaminaChanged != null)
    {
        StaminaChanged(percentage, coolingDown);
    }
}

public delegate void PlayerActivatedSpawnPointDelegate(int index);
public static event PlayerActivatedSpawnPointDelegate onPlayerSelectingSpawnPoint;

/// <summary>
/// The index is forwarded without a range check against any list of spawn points.
/// </summary>
public static void playerSelectedSpawnPoint(int index)
{
    if (onPlayerSelectingSpawnPoint != null)
    {
        onPlayerSelectingSpawnPoint(index);
    }
}

public delegate void WeaponFiredDelegate();
public static event WeaponFiredDelegate WeaponFired;
/// <summary>
/// Separate from PlayerPressedFire and PlayerReleasedFire, which report input rather than a shot.
/// </summary>
public static void FireWeaponFired()
{
    if (WeaponFired != null)
    {
        WeaponFired();
    }
}

public delegate void InteractDelegate();
public static event InteractDelegate Interacted;
public static void FireInteract()
{
    if (Interacted != null)
    {
        Interacted();
    }
}

public delegate void DelayedObjectActionDelegate(GameObject obj, string message, float curValue, float maxValue);
/// <summary>
/// These four events share one signature and report stages of a timed action; each has its own
/// raiser, and nothing here enforces their order or that Finished follows Started.
/// </summary>
public static event DelayedObjectActionDelegate OnDelayedObjectActionStarted;
public static event DelayedObjectActionDelegate OnDelayedObjectActionUpdated;
public static event DelayedObjectActionDelegate OnDelayedObjectActionDisplay;
public static event DelayedObjectActionDelegate OnDelayedObjectActionFinished;

/// <summary>
/// curValue and maxValue are forwarded raw; any progress fraction such as 1.5 of 3 giving 0.5 is
/// computed by handlers, not here.
/// </summary>
public static void FireDelayedObjectActionStarted(GameObject obj, string message, float curValue, float maxValue)
{
    if (OnDelayedObjectActionStarted != null)
    {
        OnDelayedObjectActionStarted(obj, message, curValue, maxValue);
    }
}
public static void FireDelayedObjectActionUpdated(GameObject obj, string message, float curValue, float maxValue)
{
    if (OnDelayedObjectActionUpdated != null)
    {
        OnDelayedObjectActionUpdated(obj, message, curValue, maxValue);
    }
}
public static void FireDelayedObjectActionDisplay(GameObject obj, string message, float curValue, float maxValue)
{
    if (OnDelayedObjectActionDisplay != null)
    {
        OnDelayedObjectActionDisplay(obj, message, curValue, maxValue);
    }
}
public static void FireDelayedObjectActionFinished(GameObject obj, string message, float curValue, float maxValue)
{
    if (OnDelayedObjectActionFinished != null)
    {
        OnDelayedObjectActionFinished(obj, message, curValue, maxValue);
    }
}

public delegate void AchievementsLoadedDelegate();
public static event AchievementsLoadedDelegate AchievementsLoaded;
public static void FireAchievementsLoaded()
{
    if (AchievementsLoaded != null)
    {
        AchievementsLoaded();
    }
}

public delegate void AchievementProgressDelegate(string id, double progress);
public static event AchievementProgressDelegate AchievementProgress;
/// <summary>
/// Progress travels as a double together with the achievement id string.
/// </summary>
public static void FireAchievementProgress(string id, double progress)
{
    if (AchievementProgress != null)
    {
        AchievementProgress(id, progress);
    }
}

public delegate void AchievementUnlockedDelegate(string id, bool shouldDisplayPopup);
public static event AchievementUnlockedDelegate AchievementUnlocked;
/// <summary>
/// The flag lets the sender tell handlers whether to show a popup for this unlock.
/// </summary>
public static void FireAchievementUnlocked(string id, bool shouldDisplayPopup)
{
    if (AchievementUnlocked != null)
    {
        AchievementUnlocked(id, shouldDisplayPopup);
    }
}

public delegate void LocalizationDataReloadedDelegate();
public static event LocalizationDataReloadedDelegate LocalizationDataReloaded;
public static void FireLocalizationDataReloaded()
{
    if (LocalizationDataReloaded != null)
    {
        LocalizationDataReloaded();
    }
}

public delegate void IngameMenuShownDelegate();
public static event IngameMenuShownDelegate IngameMenuShown;
public static void FireIngameMenuShown()
{
    if (IngameMenuShown != null)
    {
        IngameMenuShown();
    }
}

public delegate void IngameMenuHiddenDelegate();
public static event IngameMenuHiddenDelegate IngameMenuHidden;
/// <summary>
/// The method is spelled FireInGameMenuHidden with a capital G, while the event is
/// IngameMenuHidden.
/// </summary>
public static void FireInGameMenuHidden()
{
    if (IngameMenuHidden != null)
    {
        IngameMenuHidden();
    }
}

public delegate void PauseStateChangedDelegate(Game.State oldState, Game.State newState);
public static event PauseStateChangedDelegate PauseStateChanged;
/// <summary>
/// Both the previous and new state are passed, so a handler can react to particular transitions
/// without tracking the state itself.
/// </summary>
public static void FirePauseStateChanged(Game.State oldState, Game.State newState)
{
    if (PauseStateChanged != null)
    {
        PauseStateChanged(oldState, newState);
    }
}

public delegate void AgitateBlistersDelegate();
public static event AgitateBlistersDelegate AgitateBlisters;
public static void FireAgitateBlisters()
{
    if (AgitateBlisters != null)
    {
        AgitateBlisters();
    }
}

public delegate void CallInterfacePanelChangeDelegate(CallInterface.CallIFaceType type, bool opened);
public static event CallInterfacePanelChangeDelegate CallInterfacePanelChange;
/// <summary>
/// Same argument shape as onDisablingCallInterface but a separate event; raising one does not
/// notify the other's subscribers.
/// </summary>
public static void FireCallInterfacePanelChange(CallInterface.CallIFaceType type, bool opened)
{
    if (CallInterfacePanelChange != null)
    {
        CallInterfacePanelChange(type, opened);
    }
}

/// <summary>
/// The delegate type FireFlyRegistration and the method FireflyRegistration differ only in letter
/// case, which C# treats as distinct names.
/// </summary>
public delegate void FireFlyRegistration(flyswarm_scr flies, bool registering);
public static event FireFlyRegistration OnFireflyCalling;
/// <summary>
/// One event serves both registering and unregistering; the bool tells handlers which one is
/// happening.
/// </summary>
public static void FireflyRegistration(flyswarm_scr fliez, bool register)
{
    if (OnFireflyCalling != null)
    {
        OnFireflyCalling(fliez, register);
    }
}
public delegate void DamageablePartRegistration(DamageablePart part, bool registering);
public static event DamageablePartRegistration OnDamageablePartRegistering;
/// <summary>
/// Same pattern as the firefly registration: the method DamageablepartRegistration differs in case
/// from the delegate DamageablePartRegistration, and one bool covers add and remove.
/// </summary>
public static void DamageablepartRegistration(DamageablePart thePart, bool register)
{
    if (OnDamageablePartRegistering != null)
    {
        OnDamageablePartRegistering(thePart, register);
    }
}

public delegate void PreferredControlModeChange(DMInputControlMode newMode);
public static event PreferredControlModeChange OnPreferredControlModeChanged;
/// <summary>
/// Passes only the new mode; handlers wanting the old one must have stored it.
/// </summary>
public static void FirePreferredControlModeChange(DMInputControlMode newMode)
{
    if (OnPreferredControlModeChanged != null)
    {
        OnPreferredControlModeChanged(newMode);
    }
}

public delegate void SteamOverlayOpenDelegate();
public static event SteamOverlayOpenDelegate SteamOverlayOpen;
public static void FireSteamOverlayOpened()
{
    if (SteamOverlayOpen != null)
    {
        SteamOverlayOpen();
    }
}
/// <summary>
/// KeyPressNotification is the shared no-argument signature for most of the key-press events that
/// follow.
/// </summary>
public delegate void KeyPressNotification();
public static event KeyPressNotification PlayerPressedPause;
public static void FirePlayerPressedPause()
{
    if (PlayerPressedPause != null)
    {
        PlayerPressedPause();
    }
}

public static event KeyPressNotification PlayerPressedUseHealthPack;
public static void FirePlayerPressedUseHealthPack()
{
    if (PlayerPressedUseHealthPack != null)
    {
        PlayerPressedUseHealthPack();
    }
}

public static event KeyPressNotification PlayerPressedAmmoSwitch;
public static void FirePlayerPressedAmmoSwitch()
{
    if (PlayerPressedAmmoSwitch != null)
    {
        PlayerPressedAmmoSwitch();
    }
}

public static event KeyPressNotification PlayerPressedFire;
/// <summary>
/// Firing start and stop are two events, so listeners can track a held trigger by pairing them.
/// </summary>
public static void FirePlayerStartedFiring()
{
    if (PlayerPressedFire != null)
    {
        PlayerPressedFire();
    }
}

public static event KeyPressNotification PlayerReleasedFire;
public static void FirePlayerStoppedFiring()
{
    if (PlayerReleasedFire != null)
    {
        PlayerReleasedFire();
    }
}

/// <summary>
/// Explicit values fix Up at 0 and Down at 1, so any code that casts to or from int stays stable.
/// </summary>
public enum WeaponSwitch
{
    Up = 0,
    Down = 1,
}

public delegate void PressWeaponSwitch(WeaponSwitch weaponSwitch);
public static event PressWeaponSwitch PlayerPressedWeaponSwitch;
/// <summary>
/// Direction is passed as the enum, so handlers branch on Up or Down.
/// </summary>
public static void FirePlayerPressedWeaponSwitch(WeaponSwitch weaponSwitch)
{
    if (PlayerPressedWeaponSwitch != null)
    {
        PlayerPressedWeaponSwitch(weaponSwitch);
    }
}

public static event KeyPressNotification PlayerPressedReload;
public static void FirePlayerPressedReload()
{
    if (PlayerPressedReload != null)
    {
        PlayerPressedReload();
    }
}

public delegate void WeaponSlotDelegate(int SlotNumber);
public static event WeaponSlotDelegate WeaponSlotPress;
/// <summary>
/// The slot number is forwarded unchecked; handlers must cope with out-of-range values.
/// </summary>
public static void WeaponSlotPressed(int number)
{
    if (WeaponSlotPress != null)
    {
        WeaponSlotPress(number);
    }
}

public static event KeyPressNotification PlayerPressedEscape;
public static void FirePlayerPressedEscape()
{
    if (PlayerPressedEscape != null)
    {
        PlayerPressedEscape();
    }
}

public delegate void RadialMenuKeyDelegate(bool enable);
public static event RadialMenuKeyDelegate WantsRadialWeaponMenu;
public static event RadialMenuKeyDelegate WantsRadialAmmoMenu;
/// <summary>
/// The enable flag lets one event both open and close the radial weapon menu; the ammo menu has its
/// own event below.
/// </summary>
public static void FireWantsRadialWeaponMenu(bool enable)
{
    if (WantsRadialWeaponMenu != null)
    {
        WantsRadialWeaponMenu(enable);
    }
}
public static void FireWantsRadialAmmoMenu(bool enable)
{
    if (WantsRadialAmmoMenu != null)
    {
        WantsRadialAmmoMenu(enable);
    }
}

/// <summary>
/// Time of the last gamepad direction actually passed on; read and written only by
/// playerMovedGamepadStick. Starting at 0 lets the first move through once the game has run longer
/// than a quarter second.
/// </summary>
private static float LastGamepadDirectionTime = 0;

/// <summary>
/// Raised by playerPressedJump below without a null check, so a jump listener must be attached.
/// </summary>
public static event KeyPressNotification onPlayerPressingJump;
//KeyPress stuff
public static void playerPressedJump()
{
    onPlayerPressingJump();
}

public static event KeyPressNotification onPlayerPressingSprint;
public static void playerPressedSprint()
{
    // Sprint press and release are separate null-checked events, letting listeners treat sprint as
    // held.
    if(onPlayerPressingSprint != null)
    {
        onPlayerPressingSprint();
    }
}

public static event KeyPressNotification onPlayerReleasingSprint;
public static void playerReleasedSprint()
{
    if(onPlayerReleasingSprint != null)
    {
        onPlayerReleasingSprint();
    }
}

public static event KeyPressNotification onPlayerPressingIronsight;
public static void playerPressedIronsight()
{
    // Ironsight follows the same press and release pairing as sprint.
    if(onPlayerPressingIronsight != null)
    {
        onPlayerPressingIronsight();
    }
}

public static event KeyPressNotification onPlayerReleasingIronsight;
public static void playerReleasedIronsight()
{
    if(onPlayerReleasingIronsight != null)
    {
        onPlayerReleasingIronsight();
    }
}

public static event KeyPressNotification onPlayerPressingInventory;
public static void playerPressedInventory()
{
    if(onPlayerPressingInventory != null)
    {
        onPlayerPressingInventory();
    }
}

public static event KeyPressNotification onPlayerPressingMap;
public static void playerPressedMap()
{
    // Invoked without a null check, unlike the inventory and flashlight raisers around it, so it
    // needs a subscriber.
    onPlayerPressingMap();
}

public static event KeyPressNotification onPlayerPressingFlashlight;
public static void playerPressedFlashlight()
{
    if(onPlayerPressingFlashlight != null)
    {
        onPlayerPressingFlashlight();
    }
}

public delegate void GamepadStickMoved(UINavDirection dir);
public static event GamepadStickMoved onPlayerMovedGamepadStick;
public static void playerMovedGamepadStick(UINavDirection dir)
{
    // realtimeSinceStartup is not scaled by Time.timeScale, so the throttle keeps working while
    // the game is paused.
    float timeNow = Time.realtimeSinceStartup;
    // Throttles stick input to one event per more than 0.25 seconds: calls at 1.00, 1.10 and 1.30
    // raise, drop and raise, since the gaps from the last raise are 1.00, 0.10 and 0.30. A gap of
    // exactly 0.25 is dropped.
    if ((timeNow - LastGamepadDirectionTime) > 0.25f)
    {
        onPlayerMovedGamepadStick(dir);

        // Updated only when an event is raised, so dropped calls do not push the window further
        // out.
        LastGamepadDirectionTime = timeNow; // Update for next time
    }
}




public delegate void narratorEvents();
public delegate void narratorEvent(GameObject o);
/// <summary>
/// enemyKilled carries no payload, while enemyDied passes the enemy GameObject; they are raised by
/// different methods.
/// </summary>
public static event narratorEvents enemyKilled;
public static event narratorEvent enemyDied;
	public static void baddyKilled()
	{
		if (enemyKilled != null) {
			enemyKilled ();
		}
		
	}
	public static void enemyDead(GameObject o)
	{
		if (enemyDied != null) {
			enemyDied(o);
		}
		
	}


public delegate void bosspart(GameObject o);
public delegate void bossdelayevent(string levelname);
public delegate void bossprogressevent(string levelname);
public delegate void bosswarningevent(string levelname);
public delegate void bosshintevent(string levelname);

/// <summary>
/// Every boss event is raised below without a null check, so each needs a subscriber before its
/// raiser runs.
/// </summary>
public static event bosspart onBossPartDestroyed;
public static event bossdelayevent onBossDelay;
public static event bossprogressevent onBossSection;
/// <summary>
/// onBossWarning uses the bossprogressevent type, the same as onBossSection; both pass the current
/// level name.
/// </summary>
public static event bossprogressevent onBossWarning;
public static event bosshintevent onBossHint;

/// <summary>
/// Unchecked raise of onBossPartDestroyed with the destroyed part's GameObject.
/// </summary>
public static void bossPartDestroyed(GameObject obj){
	onBossPartDestroyed(obj);}
	
	public static void bossDelay(string currentlevel)
	{
		// Unchecked raise; the level name is passed through untouched.
		onBossDelay(currentlevel);
	}
	
		public static void bossSection(string currentlevel)
	{
		onBossSection(currentlevel);
	}
	
		public static void bossWarning(string currentlevel)
	{
		onBossWarning(currentlevel);
	}
		public static void bossHint(string currentlevel)
	{
		onBossHint(currentlevel);
	}

public delegate void sthToReport(string thisMessage, Vector3 thisPlace);
/// <summary>
/// Narration passes a numeric message id, a display duration and a priority, leaving handlers to
/// resolve the id to text and decide between competing messages.
/// </summary>
public delegate void sthToNarrate(int messageID, float thisDuration, int priority);
public static event sthToReport thisHappened;
public static event sthToNarrate youShouldKnow;
 //------NARRATION REPORTS/WARNINGS-------//
 	public static void sthWorthReporting(string thisMessage, Vector3 happenedHere)
	{
		// Null-checked without braces; only the single following statement is guarded.
		if (thisHappened != null)
			thisHappened(thisMessage, happenedHere);
	}


public static void narratorString(int thisMessage, float timerLength, int priority)
{
    if(youShouldKnow != null)
    {
        youShouldKnow(thisMessage, timerLength, priority);
    }
}

public delegate void wrongEffect(DamageType ShouldUseThis);
/// <summary>
/// Raised by UsedWrongAmmo inside the chapters section below, with no null check.
/// </summary>
public static event wrongEffect onUsingWrongEffect;



/* -----------SECTION: CHAPTERS AND OBJECTIVES [START]---------*/
    public delegate void storyProgression(int name);
/// <summary>
/// All four story events share one int-argument signature; chapters and objectives are identified
/// by number despite the parameter being called name.
/// </summary>
public static event storyProgression onUnlockingChapter;
public static event storyProgression onCompletingChapter;
public static event storyProgression onUnlockingObjective;
public static event storyProgression onCompletingObjective;

public static void UsedWrongAmmo(DamageType ShouldUseThis)
{
	// Requires a subscriber to onUsingWrongEffect, or the call throws NullReferenceException.
	onUsingWrongEffect(ShouldUseThis);
}

public static void chapterUnlocked(int name)
{
	// Unlocking and completing are separate events, each null-checked, so a chapter can be
	// unlocked without ever being reported as completed.
	if (onUnlockingChapter != null) {
		onUnlockingChapter (name);
	}
}

public static void chapterCompleted(int name)
{
	if (onCompletingChapter != null) {
		onCompletingChapter (name);
	}
}

public static void objectiveUnlocked(int name)
{
	if (onUnlockingObjective != null) {
		onUnlockingObjective (name);
	}
}

public static void objectiveCompleted(int thisName)
{
	if (onCompletingObjective != null) {
		onCompletingObjective (thisName);
	}
}

public delegate void objectiveReporting(string thisName, Vector3 thisPlace, Color thisColour);
public static event objectiveReporting onReportingObjective;
/// <summary>
/// Unchecked: a listener on onReportingObjective must exist before the first report.
/// </summary>
public static void objectiveReports(string name, Vector3 here, Color thisColour)
{
	onReportingObjective(name, here, thisColour);
}

/* -----------SECTION: CHAPTERS AND OBJECTIVES [END]---------*/
public delegate void mapPieceReporting(MapUnit thisOne);
public static event mapPieceReporting onMapUnitReporting;
/// <summary>
/// Null-checked, so map units can report before any listener exists without error, but those
/// reports are lost.
/// </summary>
public static void mapUnitReports(MapUnit thisOne)
{
    if (onMapUnitReporting != null)
    {
        onMapUnitReporting(thisOne);
    }
}

public delegate void tentacleHittingPlayer();
public static event tentacleHittingPlayer onTentacleHittingPlayer;
public static void TentacleHitPlayer()
{
    if (onTentacleHittingPlayer != null)
    {
        onTentacleHittingPlayer();
    }
}

public delegate void NotificationAddDelegate(int not);
public static event NotificationAddDelegate onNotificationAddEvent;
/// <summary>
/// The notification is identified only by an int forwarded unchanged.
/// </summary>
public static void NotificationAdd(int ThisOne)
{
    if (onNotificationAddEvent != null)
    {
        onNotificationAddEvent(ThisOne);
    }
}

public delegate void ShipMapPieceUnlocked(string LevelName);
public static event ShipMapPieceUnlocked onShipMapPieceUnlocking;
/// <summary>
/// Unlike MakeMapLevelVisible, this raiser stores nothing in WorldState; it only notifies.
/// </summary>
public static void ShipMapPieceUnlock(string LevelName)
{
	if (onShipMapPieceUnlocking != null) {
		onShipMapPieceUnlocking (LevelName);
	}
}

/// OPTIONS
///  --------------------------------------------------------------------

public delegate void SubtitleOptionChangeDelegate(bool bEnabled);

public static event SubtitleOptionChangeDelegate SubtitleOptionChange;

/// <summary>
/// The options events below each pass at most one value and are null-checked, so changing an option
/// with no listener is harmless.
/// </summary>
public static void FireSubtitleOptionChange(bool bEnabled)
{

    if (SubtitleOptionChange != null)
    {
        SubtitleOptionChange(bEnabled);
    }
}



public delegate void OptionsWaitingForKeyDelegate(bool bWaiting);

public static event OptionsWaitingForKeyDelegate OptionsWaitingForKey;

public static void FireOptionsWaitingForKey(bool bWaiting)
{

    if (OptionsWaitingForKey != null)
    {
        OptionsWaitingForKey(bWaiting);
    }
}


public delegate void OptionsKeysResetDelegate();

public static event OptionsKeysResetDelegate OptionsKeysReset;

public static void FireOptionsKeysReset()
{

    if (OptionsKeysReset != null)
    {
        OptionsKeysReset();
    }
}


public delegate void EffectsVolumeOptionChangeDelegate(float oldVolume);

public static event EffectsVolumeOptionChangeDelegate EffectsVolumeOptionChange;

/// <summary>
/// The float is forwarded untouched; the delegate names it oldVolume, and this class does not read
/// the current volume.
/// </summary>
public static void FireEffectsVolumeOptionChange(float oldVolume)
{

    if (EffectsVolumeOptionChange != null)
    {
        EffectsVolumeOptionChange(oldVolume);
    }
}


public delegate void MusicVolumeOptionChangeDelegate(float oldVolume);

public static event MusicVolumeOptionChangeDelegate MusicVolumeOptionChange;

public static void FireMusicVolumeOptionChange(float oldVolume)
{

    if (MusicVolumeOptionChange != null)
    {
        MusicVolumeOptionChange(oldVolume);
    }
}



public delegate void MouseSensitivityOptionChangeDelegate();

public static event MouseSensitivityOptionChangeDelegate MouseSensitivityOptionChange;

/// <summary>
/// No value is passed, so listeners must re-read the sensitivity setting themselves.
/// </summary>
public static void FireMouseSensitivityOptionChange()
{

    if (MouseSensitivityOptionChange != null)
    {
        MouseSensitivityOptionChange();
    }
}


public delegate void MouseRawInputOptionChangeDelegate();

public static event MouseRawInputOptionChangeDelegate MouseRawInputOptionChange;

public static void FireMouseRawInputOptionChange()
{

    if (MouseRawInputOptionChange != null)
    {
        MouseRawInputOptionChange();
    }
}


public delegate void ForceFeedbackOptionChangeDelegate();

public static event ForceFeedbackOptionChangeDelegate ForceFeedbackOptionChange;

public static void FireForceFeedbackOptionChange()
{

    if (ForceFeedbackOptionChange != null)
    {
        ForceFeedbackOptionChange();
    }
}



public delegate void OnScreenResolutionChangeDelegate();

public static event OnScreenResolutionChangeDelegate ScreenResolutionChange;

public static void FireScreenResolutionChange()
{

    if (ScreenResolutionChange != null)
    {
        ScreenResolutionChange();
    }
}



public delegate void QualitySettingsChangedDelegate(int qlvl);

public static event QualitySettingsChangedDelegate QualitySettingsChange;

/// <summary>
/// The quality level is forwarded as an int without range checking.
/// </summary>
public static void FireQualitySettingsChange(int qlvl)
{

    if (QualitySettingsChange != null)
    {
        QualitySettingsChange(qlvl);
    }
}

public delegate void KeyBindingChangedDelegate();

public static event KeyBindingChangedDelegate KeyBindingChanged;

public static void FireKeyBindingChanged()
{

    if (KeyBindingChanged != null)
    {
        KeyBindingChanged();
    }
}

public delegate void HintsChangedDelegate(bool enabled);

public static event HintsChangedDelegate HintsChanged;

public static void FireHintsChanged(bool enabled)
{

    if (HintsChanged != null)
    {
        HintsChanged(enabled);
    }
}


// PAUSE MENU ENDS----------------------------



//###################################### PICK UP SECTION

public delegate void PickedUpSmartAlloyArmourDelegate(ArmourSettings armour);

public static event PickedUpSmartAlloyArmourDelegate PlayerPickedUpSmartAlloyArmour;

/// <summary>
/// Pickup events carry the settings object of the item taken, so handlers need no lookup to know
/// what was collected.
/// </summary>
public static void FirePlayerPickedUpSmartAlloyArmour(ArmourSettings armour)
{
    if (PlayerPickedUpSmartAlloyArmour != null)
    {
        PlayerPickedUpSmartAlloyArmour(armour);
    }
}

//...................................................


public delegate void PickedUpTeleportationDeviceDelegate();

public static event PickedUpTeleportationDeviceDelegate PlayerPickedUpTeleportationDevice;

public static void FirePlayerPickedUpTeleportationDevice()
{
    if (PlayerPickedUpTeleportationDevice != null)
    {
        PlayerPickedUpTeleportationDevice();
    }   
}


//...................................................

public delegate void PickUpOxygenDelegate(int quantity);

public static event PickUpOxygenDelegate PlayerPickedUpOxygen;

/// <summary>
/// The oxygen quantity is forwarded as given; no minimum or maximum is applied here.
/// </summary>
public static void FirePlayerPickedUpOxygen(int quantity)
{
    if (PlayerPickedUpOxygen != null)
    {
        PlayerPickedUpOxygen(quantity);
    }
}


//...................................................


public delegate void PickUpRebreatherDelegate();

public static event PickUpRebreatherDelegate PlayerPickedUpRebreather;

public static void FirePlayerPickedUpRebreather()
{
    if (PlayerPickedUpRebreather != null)
    {
        PlayerPickedUpRebreather();
    }
}


//...................................................


public delegate void PickUpWeaponModuleDelegate(ModuleSettings module);

public static event PickUpWeaponModuleDelegate PlayerPickedUpWeaponModule;

public static void FirePlayerPickedUpWeaponModule(ModuleSettings module)
{
    if (PlayerPickedUpWeaponModule != null)
    {
        PlayerPickedUpWeaponModule(module);
    }
}

//...................................................

public delegate void PickUpKeyCodeDelegate(string key);

public static event PickUpKeyCodeDelegate PlayerPickedUpKeyCode;

/// <summary>
/// The key string is forwarded unchanged; OnKeyAddedToHackTool below is a separate, payload-free
/// event.
/// </summary>
public static void FirePlayerPickedUpKeyCode(string key)
{   
    if (PlayerPickedUpKeyCode != null)
    {
        PlayerPickedUpKeyCode(key);
    }
}

public delegate void KeyAddedToHackTool();
public static event KeyAddedToHackTool OnKeyAddedToHackTool;
public static void KeyAddedToHack()
{
    if(OnKeyAddedToHackTool != null)
    {
        OnKeyAddedToHackTool();
    }
}

//...................................................

public delegate void PickUpScrapDelegate(int quantity, ResourceType type);

public static event PickUpScrapDelegate PlayerPickedUpScrap;

/// <summary>
/// Quantity comes before resource type here, the reverse of ResourcesUpdated's parameter order.
/// </summary>
public static void FirePlayerPickedUpScrap(int quantity, ResourceType type)
{
    if (PlayerPickedUpScrap != null)
    {
        PlayerPickedUpScrap(quantity, type);
    }
}


//...................................................

public delegate void PickUpHealthPackDelegate(HealthPackSettings healthPack);
public delegate void PickUpHackToolDelegate(HackToolSettings hackTool);
public delegate void PickUpWeaponDelegate(WeaponSettings weapon, AmmoSettings ammo);
public delegate void PickUpAmmoDelegate(AmmoSettings ammo);


public static event PickUpHealthPackDelegate PlayerPickedUpHealthPack;

public static void FirePlayerPickedUpHealthPack(HealthPackSettings healthPack)
{
    if (PlayerPickedUpHealthPack != null)
    {
        PlayerPickedUpHealthPack(healthPack);
    }
}
//..........

public static event PickUpHackToolDelegate PlayerPickedUpHackTool;

public static void FirePlayerPickedUpHackTool(HackToolSettings hackTool)
{
    if (PlayerPickedUpHackTool != null)
    {
        PlayerPickedUpHackTool(hackTool);
    }
}

//..........


public static event PickUpWeaponDelegate PlayerPickedUpWeapon;

/// <summary>
/// Weapon and ammo settings arrive together in one call.
/// </summary>
public static void FirePlayerPickedUpWeapon(WeaponSettings weapon, AmmoSettings ammo)
{
    if (PlayerPickedUpWeapon != null)
    {
        PlayerPickedUpWeapon(weapon, ammo);
    }
}

//...........

public static event PickUpAmmoDelegate PlayerPickedUpAmmo;

public static void FirePlayerPickedUpAmmo(AmmoSettings ammo)
{
    if (PlayerPickedUpAmmo != null)
    {
        PlayerPickedUpAmmo(ammo);
    }
}

//OBJECTIVE BLUEPRINT STUFF:
public delegate void PickedUpBluePrintDelegate(blueprints blueprint);
public static event PickedUpBluePrintDelegate PickedUpBlueprint;
/// <summary>
/// Raises PickedUpBlueprint without a null check, so a subscriber must be attached first.
/// </summary>
public static void BlueprintPickedUp(blueprints blue)
{
    PickedUpBlueprint(blue);
}
//-------------------------------------------------
public delegate void darknessShiftStuff(darknessTrigger thisTrigger);
public static event darknessShiftStuff onDarknessShiftEntered;
public static void darknessShiftEntered(darknessTrigger thisTrigger)
{
	// Unchecked; a listener on onDarknessShiftEntered is required.
	onDarknessShiftEntered(thisTrigger);
}

public delegate void cameraStuff(CamTrigger thisTrigger);
public static event cameraStuff ontriggerTriggered;
public static void triggerEntered(CamTrigger thisTrigger)
{
	// Unchecked raise of ontriggerTriggered with the camera trigger that was entered.
	ontriggerTriggered(thisTrigger);
}

public delegate void ReceiverTriggerDelegate(int ReceiverID);
public static event ReceiverTriggerDelegate OnReceiverTriggerEvent; 

/// <summary>
/// Spelled ReceiverTriggerered; it null-checks before forwarding the receiver id.
/// </summary>
public static void ReceiverTriggerered(int ID)
{
    if (OnReceiverTriggerEvent != null)
    {
        OnReceiverTriggerEvent(ID);
    }
}
//---

public delegate void V2ActionEventDelegate(int ActionID, int DesiredState);
public static event V2ActionEventDelegate OnActionSendingEvent;

/// <summary>
/// The caller's Status is delivered as the handler's DesiredState, so senders pass the state the
/// action should move to.
/// </summary>
public static void V2ActionSentEvent(int ID, int Status)
{
    if (OnActionSendingEvent != null)
    {
        OnActionSendingEvent(ID, Status);
    }
}
//--

public delegate void ManipulatorTriggerDelegate(int ManipulatorID, bool activating);
public static event ManipulatorTriggerDelegate OnManipulatorTriggerEvent;

/// <summary>
/// One event serves both activation and deactivation, told apart by the bool.
/// </summary>
public static void ManipulatorTriggered(int ID, bool activating)
{
    if (OnManipulatorTriggerEvent != null)
    {
        OnManipulatorTriggerEvent(ID, activating);
    }
}

public delegate void playerMudTriggerDelegate(bool inMud);
public static event playerMudTriggerDelegate OnPlayerInMudChange;
/// <summary>
/// Forwards whether the player is now in mud, so handlers see the new state on each change.
/// </summary>
public static void triggerPlayerInMudChange(bool inMud)
{
    if(OnPlayerInMudChange != null)
    {
        OnPlayerInMudChange(inMud);
    }
}


public delegate void MuzzleFlashErupting(Vector3 muzzlePosition);
public static event MuzzleFlashErupting OnMuzzleFlashErupting;

/// <summary>
/// Only the muzzle position is passed; null-checked, so firing with no listener does nothing.
/// </summary>
public static void MuzzleFlashErupted(Vector3 pos)
{
    if(OnMuzzleFlashErupting != null)
    {
        OnMuzzleFlashErupting(pos);
    }
}
}
