/*
 * Runs the player's weapons, ammo, healing and item pickups. While the component is enabled it
 * listens to events_manager and passes each event to the Inventory, the equipped Weapon or
 * PlayerMovement. Fire, reload and switch requests first check movement.currentState. They then
 * change the movement state and call into the Weapon. Update finishes a reload by loading ammo
 * from the inventory once the weapon stops reporting Reloading, and it clears the timed switching
 * flags. Most actions end with FireUpdateHUD, which sends out the inventory, the weapon, health
 * and the reload state. Awake caches the sibling components before OnEnable needs them.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
public class Player : MonoBehaviour
{
    /// <summary>
    /// EquipWeapon moves each newly equipped weapon model under this transform with reParent.
    /// </summary>
    public Transform WeaponHand;               // The hand that holds the weapon
    /// <summary>
    /// Each shot passes this transform's position to Weapon.Fire as its origin.
    /// </summary>
    public Transform ShoulderPivot;
    public Transform Back;

    /// <summary>
    /// Set when fire is pressed on a weapon whose CanAutoFire is true, and Update then calls
    /// PlayerWantsToFire every frame while it stays set. It is cleared when fire is released, when
    /// time is paused, and when EquippedWeapon is given a different weapon.
    /// </summary>
    private bool WantsAutoFire;
    /// <summary>
    /// Backing field for IsAutoFiring. Write through the property so the beam sound is switched on
    /// and off.
    /// </summary>
    private bool _isAutoFiring;
    /// <summary>
    /// This field is static, so the last Player to run Awake overwrites it.
    /// </summary>
    public static Transform playerTransform;

    // --- Private Fields ---
    private Weapon _equippedWeapon;

    /// <summary>
    /// Giving this a different weapon cancels any held auto-fire request, so holding fire does not
    /// carry over to the new weapon. Giving it the same instance leaves the request in place.
    /// </summary>
    public Weapon EquippedWeapon
    {
        get
        {
            return this._equippedWeapon;
        }
        set
        {
            if (this._equippedWeapon != value)
            {
                this.WantsAutoFire = false;
            }
            this._equippedWeapon = value;
        }
    }

    private Inventory inventory;               // Reference to the player's inventory
    private PlayerMovement movement;           // Reference to the player movement script
    private PlayerAnimation anim;
    private DamageableEntity health;          // Reference to the player's health
    /// <summary>
    /// Found in Start through the object tagged FadeCamera, so ReceivedDamage must not run before
    /// Start.
    /// </summary>
    private FadeSystem fade;                  // Reference to the black fade thing (because it's persistent)

    private bool switchingWeapon;             // Keeps track of whether the player is switching weapons.
    /// <summary>
    /// SwitchWeapon sets this to 0.1 seconds ahead. Until Update sees Time.time pass it,
    /// switchingWeapon stays true and CanSwitchWeapon refuses another switch.
    /// </summary>
    private float finishedSwitchingWeaponTime;// The time when the player should finish switching weapon.

    private bool switchingAmmo;               // Keeps track of whether the player is switching ammo.
    /// <summary>
    /// Set to Time.time plus the current weapon's ReloadTime. Until Update passes this time, both
    /// SwitchAmmo overloads do nothing.
    /// </summary>
    private float finishedSwitchingAmmo;      // The time when the player should finish switching ammo.

    /// <summary>
    /// The reload state is stored on the weapon, not here, so changing weapon changes what this
    /// reports.
    /// </summary>
    public bool reloading
    {
        get
        {
            return this.EquippedWeapon != null && this.EquippedWeapon.Reloading;
        }
    }
    /// <summary>
    /// Returns 0 when no weapon is equipped.
    /// </summary>
    private float finishedReloadingTime
    {
        get
        {
            if (this.EquippedWeapon == null)
            {
                return 0f;
            }
            return this.EquippedWeapon.FinishedReloadingTime;
        }
    }

    /// <summary>
    /// The setter calls OnAutoFiringStateChanged only when the value actually changes. FireWeapon
    /// writes true on every successful auto-fire shot, and this check keeps those writes from
    /// restarting the beam sound.
    /// </summary>
    public bool IsAutoFiring
    {
        get
        {
            return this._isAutoFiring;
        }
        private set
        {
            if (value != this._isAutoFiring)
            {
                this.OnAutoFiringStateChanged(value);
            }
            this._isAutoFiring = value;
        }
    }

    /// <summary>
    /// True only when three things hold: the inventory has a teleportation device, the Teleport
    /// button is held through cInput, and the Teleportation component reports IsReady. The
    /// component is fetched with GetComponent on every call.
    /// </summary>
    public bool IsAimingTeleport
    {
        get
        {
            bool aiming = this.inventory.HasTeleportationDevice() && cInput.GetButton("Teleport");
            if (aiming)
            {
                Teleportation tp = this.GetComponent<Teleportation>();
                return tp.IsReady;
            }
            return false;
        }
    }

    /// <summary>
    /// OnDelayedObjectActionStarted sets this and OnDelayedObjectActionFinished clears it. The
    /// object passed with those events is not checked.
    /// </summary>
    public bool IsHacking
    {
        get;
        private set;
    }

    /// <summary>
    /// Registers this GameObject with PlayerManager at index 0 and caches the sibling components.
    /// OnEnable subscribes to health.ReceivedDamage, so health has to be found here first; Unity
    /// runs Awake before OnEnable on the same object.
    /// </summary>
    void Awake() {
        PlayerManager.SetPlayerObject(gameObject, 0);

        inventory = GetComponent<Inventory>();
        movement = GetComponent<PlayerMovement>();
        anim = GetComponent<PlayerAnimation>();
        health = GetComponent<DamageableEntity>();

        playerTransform = transform;
    }

    /// <summary>
    /// Clears the same index-0 slot that Awake filled.
    /// </summary>
    private void OnDestroy()
    {
        PlayerManager.SetPlayerObject(null, 0);
    }

    /// <summary>
    /// Pushes the first HUD state. It then marks the current level as explored and visible on the
    /// map in WorldState, under the level name plus a suffix: a level named "Deck1" stores
    /// "Deck1_Explored" and "Deck1_VisableInMap".
    /// </summary>
    void Start()
    {
        events_manager.FireUpdateHUD(inventory, EquippedWeapon, health, reloading);
        fade = GameObject.FindGameObjectWithTag("FadeCamera").GetComponentInChildren<FadeSystem>();

        WorldState.Instance.SaveBoolState(Application.loadedLevelName + "_Explored", true);
        WorldState.Instance.SaveBoolState(Application.loadedLevelName + "_VisableInMap", true);
    }

    /// <summary>
    /// OnDisable removes each handler added here, in the same order. Keep the two lists matched so
    /// that enabling and disabling again never leaves a handler attached twice.
    /// </summary>
    void OnEnable()
    {
        events_manager.PlayerPickedUpWeapon += PlayerPickedUpWeapon;
        events_manager.PlayerPickedUpAmmo += PlayerPickedUpAmmoBox;
        events_manager.PlayerPickedUpHackTool += PlayerPickedUpHackTool;
        events_manager.PlayerPickedUpHealthPack += PlayerPickedUpHealthPack;
        events_manager.PlayerPickedUpScrap += PlayerPickedUpScrap;
        events_manager.PlayerPickedUpKeyCode += PlayerPickedUpKeyCode;
        events_manager.PlayerPickedUpWeaponModule += PlayerPickedUpWeaponModule;
        events_manager.PlayerPickedUpRebreather += PlayerPickedUpRebreather;
        events_manager.PlayerPickedUpOxygen += PlayerPickedUpOxygen;
        events_manager.PlayerPickedUpTeleportationDevice += PlayerPickedUpTeleportationDevice;
        events_manager.PlayerPickedUpSmartAlloyArmour += PlayerPickedUpSmartAlloyArmour;
        events_manager.PickedUpBlueprint += PlayerPickedUpBlueprint;
        events_manager.CraftableCraft += new events_manager.CraftableCraftDelegate(events_manager_CraftableCraft);
        events_manager.PlayerPressedFire += OnPlayerPressedFire;
        events_manager.PlayerReleasedFire += this.OnPlayerReleasedFire;
        events_manager.SwitchToAmmo += EquipAmmo;
        events_manager.PlayerPressedReload += PlayerPressedReload;
        events_manager.PlayerPressedWeaponSwitch += PlayerPressedWeaponSwitch;
        events_manager.PlayerPressedAmmoSwitch += PlayerPressedAmmoSwitch;
        events_manager.PlayerPressedUseHealthPack += PlayerPressedUseHealthPack;
        events_manager.UsedMedpack += this.UsedMedpack;
        health.ReceivedDamage += this.ReceivedDamage;
        events_manager.PlayerSpawned += PlayerSpawned;
        events_manager.WeaponSlotPress += events_manager_WeaponSlotPress;
        events_manager.OnDelayedObjectActionStarted += this.OnDelayedObjectActionStarted;
        events_manager.OnDelayedObjectActionFinished += this.OnDelayedObjectActionFinished;
    }

    void OnDisable()
    {
        events_manager.PlayerPickedUpWeapon -= PlayerPickedUpWeapon;
        events_manager.PlayerPickedUpAmmo -= PlayerPickedUpAmmoBox;
        events_manager.PlayerPickedUpHackTool -= PlayerPickedUpHackTool;
        events_manager.PlayerPickedUpHealthPack -= PlayerPickedUpHealthPack;
        events_manager.PlayerPickedUpScrap -= PlayerPickedUpScrap;
        events_manager.PlayerPickedUpKeyCode -= PlayerPickedUpKeyCode;
        events_manager.PlayerPickedUpWeaponModule -= PlayerPickedUpWeaponModule;
        events_manager.PlayerPickedUpRebreather -= PlayerPickedUpRebreather;
        events_manager.PlayerPickedUpOxygen -= PlayerPickedUpOxygen;
        events_manager.PlayerPickedUpTeleportationDevice -= PlayerPickedUpTeleportationDevice;
        events_manager.PlayerPickedUpSmartAlloyArmour -= PlayerPickedUpSmartAlloyArmour;
        events_manager.PickedUpBlueprint -= PlayerPickedUpBlueprint;
        // Removing a new delegate instance works because delegate equality compares the target and
        // the method, not the instance.
        events_manager.CraftableCraft -= new events_manager.CraftableCraftDelegate(events_manager_CraftableCraft);
        events_manager.PlayerPressedFire -= OnPlayerPressedFire;
        events_manager.PlayerReleasedFire -= this.OnPlayerReleasedFire;
        events_manager.SwitchToAmmo -= EquipAmmo;
        events_manager.PlayerPressedReload -= PlayerPressedReload;
        events_manager.PlayerPressedWeaponSwitch -= PlayerPressedWeaponSwitch;
        events_manager.PlayerPressedAmmoSwitch -= PlayerPressedAmmoSwitch;
        events_manager.PlayerPressedUseHealthPack -= PlayerPressedUseHealthPack;
        events_manager.UsedMedpack -= this.UsedMedpack;
        health.ReceivedDamage -= this.ReceivedDamage;
        events_manager.PlayerSpawned -= PlayerSpawned;
        events_manager.WeaponSlotPress -= events_manager_WeaponSlotPress;
        events_manager.OnDelayedObjectActionStarted -= this.OnDelayedObjectActionStarted;
        events_manager.OnDelayedObjectActionFinished -= this.OnDelayedObjectActionFinished;
    }

    /// <summary>
    /// Starting any delayed object action forces movement back to idle. The message and the
    /// progress values are ignored.
    /// </summary>
    private void OnDelayedObjectActionStarted(GameObject obj, string message, float curValue, float maxValue)
    {
        this.movement.ChangeState(PlayerEnums.PlayerState.idle);
        this.IsHacking = true;
    }

    private void OnDelayedObjectActionFinished(GameObject obj, string message, float curValue, float maxValue)
    {
        this.IsHacking = false;
    }

    /// <summary>
    /// Only a beam weapon starts the beam sound when auto-fire begins. Stopping calls StopBeamSound
    /// on whatever weapon is equipped. Nothing happens when no weapon is equipped.
    /// </summary>
    private void OnAutoFiringStateChanged(bool newState)
    {
        if (this.EquippedWeapon == null)
        {
            return;
        }
        if (newState && this.EquippedWeapon.Type != DarkMatterEnums.Weapons.Beamweapon)
        {
            return;
        }
        if (newState)
        {
            this.EquippedWeapon.Model.StartBeamSound();
        }
        else
        {
            this.EquippedWeapon.Model.StopBeamSound();
        }
    }

    private void events_manager_CraftableCraft(craftables cra)
    {
        inventory.CraftCraftable(cra);
    }

    private void PlayerSpawned()
    {
    }

    /// <summary>
    /// An unknown slot number maps to Count, and that value is what gets passed to
    /// inventory.HasWeapon.
    /// </summary>
    void events_manager_WeaponSlotPress(int SlotNumber)
    {
        DarkMatterEnums.Weapons slotWeap = GetSlotWeapon(SlotNumber);
        if (inventory.HasWeapon(slotWeap))
            SwitchWeapon(slotWeap);
    }

    /// <summary>
    /// Maps number keys to weapons: slot 3 gives AssaultRifle. Slot 0, 7 or any other number gives
    /// Count, which the callers treat as no weapon.
    /// </summary>
    public static DarkMatterEnums.Weapons GetSlotWeapon(int slot)
    {
        switch (slot)
        {
            case (1):
                return DarkMatterEnums.Weapons.Handgun;
            case (2):
                return DarkMatterEnums.Weapons.Shotgun;
            case (3):
                return DarkMatterEnums.Weapons.AssaultRifle;
            case (4):
                return DarkMatterEnums.Weapons.Grenadelauncher;
            case (5):
                return DarkMatterEnums.Weapons.Rocketlauncher;
            case (6):
                return DarkMatterEnums.Weapons.Beamweapon;
            default:
                return DarkMatterEnums.Weapons.Count;
        }
    }

    /// <summary>
    /// At full health the pack is kept and nothing else happens.
    /// </summary>
    void UsedMedpack(HealthPack pack)
    {
        if (health.Health == health.MaxHealth)
        {
            return;
        }

        // Example with MaxHealth 100, Health 70 and HealthGiven 50: healthRestored is min(50, 30),
        // which is 30. The next line sets Health to min(120, 100), which is 100. The
        // HealthRestored event then reports 30.
        float healthRestored = Mathf.Min((float)pack.HealthGiven, health.MaxHealth - health.Health);
        health.Health = Mathf.Min(health.Health + pack.HealthGiven, health.MaxHealth);
        inventory.RemoveHealthPack(pack);

        events_manager.FireHealthRestored(healthRestored);
        events_manager.FireUpdateHUD(inventory, EquippedWeapon, health, reloading);
    }

    /// <summary>
    /// Every hit refreshes the HUD and adds rumble.
    /// </summary>
    void ReceivedDamage(bool recoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff)
    {
        events_manager.FireUpdateHUD(inventory, EquippedWeapon, health, reloading);
        input_manager.RumbleAdd(0.3f, 0.25f);

        // The fade plays only while health is above zero, so a hit that brings health to zero
        // skips it.
        if (health.Health > 0f)
        {
            fade.Play(2);
        }
    }

    /// <summary>
    /// A weapon that can auto-fire does not fire here. The flag is set, and Update does the firing
    /// from the same frame onward. A single-shot weapon fires once per press.
    /// </summary>
    void OnPlayerPressedFire()
    {
        if (EquippedWeapon == null)
        {
            return;
        }
        if (EquippedWeapon.CanAutoFire())
        {
            WantsAutoFire = true;
            return;
        }
        this.PlayerWantsToFire();
    }

    /// <summary>
    /// Setting IsAutoFiring to false here stops the beam sound through its setter.
    /// </summary>
    private void OnPlayerReleasedFire()
    {
        this.IsAutoFiring = false;
        this.WantsAutoFire = false;
    }

    /// <summary>
    /// An open UI panel or menu blocks the shot and clears IsAutoFiring. WantsAutoFire is left set,
    /// so while fire stays held, Update resumes firing once the panel or menu closes.
    /// </summary>
    private void PlayerWantsToFire()
    {
        if (UIManager.IsAnyPanelOpen() || MenuController.IsMenuOpen())
        {
            this.IsAutoFiring = false;
            return;
        }
        FireWeapon();
    }

    void PlayerPressedWeaponSwitch(events_manager.WeaponSwitch weaponSwitch)
    {
        // Up picks the next weapon in the inventory; any other value picks the previous one.
        SwitchWeapon(weaponSwitch == events_manager.WeaponSwitch.Up);
        events_manager.FireUpdateHUD(inventory, EquippedWeapon, health, reloading);
    }

    void PlayerPressedAmmoSwitch()
    {
        // The handgun has no ammo switch, so the request is dropped for it.
        if (EquippedWeapon == null || EquippedWeapon.Type == DarkMatterEnums.Weapons.Handgun)
        {
            return;
        }
        SwitchAmmo();
        events_manager.FireUpdateHUD(inventory, EquippedWeapon, health, reloading);
    }

    void PlayerPressedReload()
    {
        ReloadWeapon();
        events_manager.FireUpdateHUD(inventory, EquippedWeapon, health, reloading);
    }

    /// <summary>
    /// The HUD is refreshed even when there is no health pack to use.
    /// </summary>
    void PlayerPressedUseHealthPack()
    {
        HealthPack pack = inventory.GetNextHealthPack();
        if (pack != null)
        {
            pack.Use();
        }
        events_manager.FireUpdateHUD(inventory, EquippedWeapon, health, reloading);
    }

    void PlayerPickedUpSmartAlloyArmour(ArmourSettings armour)
    {
        inventory.AddSmartAlloyArmour(armour);
    }

    void PlayerPickedUpTeleportationDevice()
    {
        inventory.AddTeleportationDevice();
    }

    void PlayerPickedUpOxygen(int quantity)
    {
        inventory.AddOxygen(quantity);
        events_manager.FireUpdateHUD(inventory, EquippedWeapon, health, reloading);
    }

    void PlayerPickedUpRebreather()
    {
        inventory.AddRebreather();
    }

    void PlayerPickedUpWeaponModule(ModuleSettings module)
    {
        inventory.AddWeaponModule(module);
    }

    /// <summary>
    /// Both the weapon and the inventory take part in the insert, and an inventory update event is
    /// fired with the module.
    /// </summary>
    public void InsertModuleIntoWeapon(Weapon weapon, WeaponModule module, int slot)
    {
        weapon.InsertModule(module, slot, inventory);
        events_manager.FireInventoryUpdate(module, inventory);
    }

    /// <summary>
    /// EquippedWeapon must be set. First needs an unused module of moduleType in the inventory and
    /// throws InvalidOperationException when there is none. Example: modules [A, null, null] stops
    /// the loop at i = 1, so the module goes into slot 1.
    /// </summary>
    public bool InsertModuleIntoEquippedWeapon(WeaponModuleType moduleType)
    {
        // slot ends on the first empty module slot. If every slot is filled, the loop runs out and
        // false is returned.
        int slot = 0;
        WeaponModule[] modules = EquippedWeapon.GetModules();
        int i = 0;
        for (; i < modules.Length; i++)
        {
            slot = i;
            if (modules[i] == null)
            {
                break;
            }
        }
        if (i == modules.Length)
        {
            return false;
        }

        this.InsertModuleIntoWeapon(this.EquippedWeapon, this.inventory.GetWeaponModules().First(x => x.ModuleType == moduleType && !x.InUse), slot);
        return true;
    }

    /// <summary>
    /// Mirrors InsertModuleIntoWeapon: the weapon hands the module back through the inventory, then
    /// the same inventory update event fires.
    /// </summary>
    public void RemoveModuleFromWeapon(Weapon weapon, WeaponModule module, int slot)
    {
        weapon.RemoveModule(module, slot, inventory);
        events_manager.FireInventoryUpdate(module, inventory);
    }

    void PlayerPickedUpKeyCode(string key)
    {
        inventory.AddKeyCode(key);
    }

    void PlayerPickedUpScrap(int quantity, ResourceType type)
    {
        inventory.AddResource(type, quantity);
    }

    void PlayerPickedUpHealthPack(HealthPackSettings healthPack)
    {
        inventory.AddHealthPack(healthPack);
    }

    void PlayerPickedUpHackTool(HackToolSettings hackTool)
    {
        inventory.AddHackTool(hackTool);
    }

    void PlayerPickedUpAmmoBox(AmmoSettings ammo)
    {
        inventory.AddAmmo(ammo);
        events_manager.FireUpdateHUD(inventory, EquippedWeapon, health, reloading);
    }

    void PlayerPickedUpWeapon(WeaponSettings weapon, AmmoSettings ammo)
    {
        PickUpWeapon(weapon, ammo, true);
        events_manager.FireUpdateHUD(inventory, EquippedWeapon, health, reloading);
    }

    void PlayerPickedUpBlueprint(blueprints blue)
    {
        inventory.AddBluePrint(blue);
    }
    #region Weapon and Ammo

    /// <summary>
    /// Cycles to the next ammo of the equipped weapon's type. This works only in the idle, walking
    /// or crouching state and once per switchingAmmo window. If GetNextAmmo returns the ammo
    /// already loaded, the player is told there are no other ammo types and nothing is reloaded.
    /// </summary>
    void SwitchAmmo()
    {
        if (movement.currentState != PlayerEnums.PlayerState.idle && movement.currentState != PlayerEnums.PlayerState.walking && movement.currentState != PlayerEnums.PlayerState.crouching)
            return;

        if (EquippedWeapon != null && switchingAmmo == false)
        {
            switchingAmmo = true;
            finishedSwitchingAmmo = Time.time + EquippedWeapon.ReloadTime; // Assume reload time of next weapon is same as current.
            // Get the next ammo
            if (EquippedWeapon.LoadedAmmo != null)
            {
                // The window is opened before this check, so a failed attempt still blocks the
                // next one until finishedSwitchingAmmo passes.
                Ammo next = inventory.GetNextAmmo(EquippedWeapon.LoadedAmmo, EquippedWeapon.Type);
                if (next == EquippedWeapon.LoadedAmmo)
                    events_manager.sthWorthReporting("#NoOtherAmmoTypes", transform.position + Vector3.up);
                else
                {
                    events_manager.sthWorthReporting("#SwitchingAmmoType", transform.position + Vector3.up);
                    ReloadWeapon(next);
                }
            }

        }
    }

    /// <summary>
    /// Same movement gate and switching window as the overload above, but the caller picks the
    /// ammo, and the handgun is refused here as well.
    /// </summary>
    void SwitchAmmo(Ammo thisAmmo)
    {
        if (movement.currentState != PlayerEnums.PlayerState.idle && movement.currentState != PlayerEnums.PlayerState.walking && movement.currentState != PlayerEnums.PlayerState.crouching)
            return;

        if (EquippedWeapon != null && switchingAmmo == false && EquippedWeapon.Type != DarkMatterEnums.Weapons.Handgun)
        {
            switchingAmmo = true;
            finishedSwitchingAmmo = Time.time + EquippedWeapon.ReloadTime; // Assume reload time of next weapon is same as current.
            // Get the next ammo
            if (EquippedWeapon.LoadedAmmo != null)
            {
                Ammo next = thisAmmo;
                if (next == EquippedWeapon.LoadedAmmo)
                    events_manager.sthWorthReporting("#NoOtherAmmoTypes", transform.position + Vector3.up);
                else
                {
                    events_manager.sthWorthReporting("#SwitchingAmmoType", transform.position + Vector3.up);
                    ReloadWeapon(next);
                }
            }

        }
    }

    /// <summary>
    /// Looks up the sound set by the weapon enum's integer value and stops each of its reload
    /// clips.
    /// </summary>
    void KillReloadSound()
    {
        if (EquippedWeapon == null)
        {
            return;
        }
        Array.ForEach<AudioClip>(WeaponSoundLibrary.SoundSetIndex[(int)EquippedWeapon.Type].Reload, delegate(AudioClip x)
        {
            AudioEngine.StopSound(x);
        });
    }

    /// <summary>
    /// EquippedWeapon must be non-null here because its Type is read. Asking for the weapon already
    /// equipped does nothing.
    /// </summary>
    void SwitchWeapon(DarkMatterEnums.Weapons weapon)
    {
        if (!CanSwitchWeapon())
        {
            return;
        }
        if (weapon == EquippedWeapon.Type)
        {
            return;
        }

        // Switching in the middle of a reload cuts the reload sound and returns movement to idle.
        // The weapon's own Reloading flag is not touched here. EquipWeapon checks it again for the
        // new weapon.
        if (movement.currentState == PlayerEnums.PlayerState.reloading || movement.currentState == PlayerEnums.PlayerState.reloadingandmoving)
        {
            KillReloadSound();
            movement.ChangeState(PlayerEnums.PlayerState.idle);
        }

        switchingWeapon = true;
        finishedSwitchingWeaponTime = Time.time + 0.1f; // short delay before switch happens.

        EquipWeapon(weapon);
    }

    void SwitchWeapon(bool up)
    {
        if (EquippedWeapon == null)
        {
            return;
        }
        DarkMatterEnums.Weapons type;
        if (up)
        {
            type = inventory.GetNextWeapon(EquippedWeapon.Type);
        }
        else
        {
            type = inventory.GetPreviousWeapon(EquippedWeapon.Type);
        }
        this.SwitchWeapon(type);
    }

    /// <summary>
    /// Switching is allowed while moving, idle, reloading or hurt-moving, but never while the
    /// previous switch's 0.1 second delay is still running.
    /// </summary>
    private bool CanSwitchWeapon()
    {
        return (movement.currentState == PlayerEnums.PlayerState.idle || movement.currentState == PlayerEnums.PlayerState.walking || movement.currentState == PlayerEnums.PlayerState.crouching || movement.currentState == PlayerEnums.PlayerState.reloading || movement.currentState == PlayerEnums.PlayerState.reloadingandmoving || movement.currentState == PlayerEnums.PlayerState.hurtmoving) && !switchingWeapon;
    }

    /// <summary>
    /// Returns false when the movement state does not allow a reload or no weapon is equipped.
    /// Otherwise it returns true: when the clip is already full (and nothing is done), when a
    /// reload starts, and when the empty sound plays because the inventory has no ammo for the
    /// weapon. Unlike FireWeapon, running is an allowed state here.
    /// </summary>
    bool ReloadWeapon()
    {
        if (movement.currentState != PlayerEnums.PlayerState.idle && movement.currentState != PlayerEnums.PlayerState.walking && movement.currentState != PlayerEnums.PlayerState.crouching && movement.currentState != PlayerEnums.PlayerState.hurtidle && movement.currentState != PlayerEnums.PlayerState.hurtmoving && movement.currentState != PlayerEnums.PlayerState.running)
            return false;

        if (EquippedWeapon == null)
        {
            return false;
        }

        if (EquippedWeapon.BulletsRemainingInClip >= EquippedWeapon.ClipSize)
        {
            return true;
        }
        // A weapon with infinite ammo starts a reload without checking the inventory.
        if (EquippedWeapon.InfiniteAmmo)
        {
            movement.ChangeState(PlayerEnums.PlayerState.reloading);
            EquippedWeapon.Reload();
            return true;
        }
        // Can we reload? No if there's no ammo in the inventory...

        if ((!reloading) && (this.EquippedWeapon != null) && (!inventory.OutOfAmmo(EquippedWeapon.AmmoType)) && (!_equippedWeapon.InfiniteAmmo))
        {
            movement.ChangeState(PlayerEnums.PlayerState.reloading);
            EquippedWeapon.Reload();
        }
        else
        {
            EquippedWeapon.Model.playEmptySound();
        }
        return true;
    }

    /// <summary>
    /// Sets the clip to quantity and takes the difference from the inventory stock of the loaded
    /// type and effect. Example: with 4 in the clip and quantity 10, req is 6 and 6 rounds are
    /// removed. If the inventory returns fewer, a warning is logged but the clip is still set to
    /// quantity.
    /// </summary>
    public void LoadSameAmmoFromInventory(Weapon weapon, int quantity)
    {
        if (weapon != null)
        {
            int req = quantity - weapon.BulletsRemainingInClip;
            if (weapon.LoadedAmmo != null)
            {
                int removed = this.inventory.RemoveAmmo(weapon.LoadedAmmo.Type, weapon.LoadedAmmo.Effect, req);
                if (removed != req)
                {
                    Debug.LogWarning("Something went wrong with saving/loading of ammo");
                }
                weapon.BulletsRemainingInClip = quantity;
            }
        }
    }

    /// <summary>
    /// Starts the reload animation if possible, and either way calls LoadWeapon with nextAmmo, so
    /// the ammo swap happens at once. When the reload later ends, Update tops the clip up with the
    /// type that is now loaded. Running is not an allowed state here.
    /// </summary>
    void ReloadWeapon(Ammo nextAmmo)
    {
        if (movement.currentState != PlayerEnums.PlayerState.idle && movement.currentState != PlayerEnums.PlayerState.walking && movement.currentState != PlayerEnums.PlayerState.crouching && movement.currentState != PlayerEnums.PlayerState.hurtidle && movement.currentState != PlayerEnums.PlayerState.hurtmoving)
            return;

        if ((reloading == false) && (this.EquippedWeapon != null) && (!inventory.OutOfAmmo(EquippedWeapon.AmmoType)))
        {
            movement.ChangeState(PlayerEnums.PlayerState.reloading);
            EquippedWeapon.Reload();
        }
        else
        {
            EquippedWeapon.Model.playEmptySound();
        }
        this.LoadWeapon(EquippedWeapon, nextAmmo.Type, nextAmmo.Effect);
    }
    /// <summary>
    /// This function called on Fire Weapon input from the player.
    /// </summary>
    public void FireWeapon()
    {
        if (EquippedWeapon != null)
        {
            // Running and reloading are not in this list, so shots cannot be fired in those
            // states.
            if (movement.currentState != PlayerEnums.PlayerState.idle && movement.currentState != PlayerEnums.PlayerState.walking && movement.currentState != PlayerEnums.PlayerState.crouching && movement.currentState != PlayerEnums.PlayerState.hurtidle && movement.currentState != PlayerEnums.PlayerState.hurtmoving)
                return;

            // Make sure we're not reloading
            if (!reloading && this.EquippedWeapon.canFire())
            {
                // IsAutoFiring turns true only on a successful shot while WantsAutoFire is set,
                // and that is what starts a beam weapon's sound.
                if (this.WantsAutoFire)
                {
                    this.IsAutoFiring = true;
                }
                EquippedWeapon.Fire(ShoulderPivot.position);
                events_manager.FireWeaponFired();
                // Beam weapons drop no shells, so they skip the shell sound.
                if (EquippedWeapon.Model != null && EquippedWeapon.Type != DarkMatterEnums.Weapons.Beamweapon)
                {
                    EquippedWeapon.Model.playDroppedShellSound(transform.position);
                }
                anim.Firing = true;
                anim.AddRecoil(EquippedWeapon.recoil);
                events_manager.FireUpdateHUD(inventory, EquippedWeapon, health, reloading);
            }
            else if (EquippedWeapon.BulletsRemainingInClip == 0)
            {
                this.IsAutoFiring = false;
                ReloadWeapon();
                events_manager.FireUpdateHUD(inventory, EquippedWeapon, health, reloading);
            }
        }
    }

    /// <summary>
    /// Coroutine that waits thisInterval seconds and then plays the equipped weapon's cocking
    /// sound.
    /// </summary>
    IEnumerator playReadySound(float thisInterval)
    {
        yield return new WaitForSeconds(thisInterval);
        EquippedWeapon.Model.playCockingSound();
    }

    /// <summary>
    /// This function is called when the player picks up a weapon.
    /// </summary>
    public void PickUpWeapon(WeaponSettings weapon, AmmoSettings ammo, bool equip)
    {
        // For a weapon not yet owned, the ammo that comes with it is added and then drawn straight
        // back into the clip, up to ClipSize. Example with ClipSize 12: a box of 50 loads 12 and
        // leaves 38 in stock, and a box of 8 loads all 8. For a weapon already owned, only the
        // ammo is added.
        if (!inventory.HasWeapon(weapon.Type))
        {
            inventory.AddWeapon(weapon);

            Weapon theWeapon = inventory.GetWeapon(weapon.Type);

            inventory.AddAmmo(ammo); // add ammo
            theWeapon.LoadedAmmo = inventory.GetAmmo(ammo.Type, ammo.Effect); // Get newly added ammo type and set as loaded ammo


            if (ammo.Quantity > theWeapon.ClipSize)
            {
                theWeapon.BulletsRemainingInClip = inventory.RemoveAmmo(ammo.Type, ammo.Effect, theWeapon.ClipSize); // load up weapon from inventory
            }
            else
            {
                theWeapon.BulletsRemainingInClip = inventory.RemoveAmmo(ammo.Type, ammo.Effect, ammo.Quantity); // load up weapon from inventory
            }
        }
        else
        {
            inventory.AddAmmo(ammo);
        }

        // Equipping is optional, so a caller can add a weapon without changing the one in hand.
        if (equip)
        {
            EquipWeapon(weapon.Type);
        }
    }

    public void LoadWeapon(Weapon weapon, DarkMatterEnums.AmmoTypes type, DarkMatterEnums.AmmoEffects effect)
    {
        // Loading continues only when effect appears in weapon.AmmoRestrictions. For any other
        // effect the method returns and nothing is changed.
        bool isRestricted = false;
        foreach (DarkMatterEnums.AmmoEffects effect2 in weapon.AmmoRestrictions)
        {
            if (effect == effect2)
            {
                isRestricted = true;
            }
        }
        if (!isRestricted)
        {
            return;
        }
        int numRemoved = 0;
        // Infinite ammo fills the clip without touching the inventory.
        if (weapon.InfiniteAmmo)
        {
            weapon.BulletsRemainingInClip = weapon.ClipSize;
            return;
        }
        if (weapon.LoadedAmmo != null)
        {
            // If this call is to reload with the same type as we have already loaded, just top it up.
            if (weapon.LoadedAmmo.Type == type && weapon.LoadedAmmo.Effect == effect)
            {
                if (!weapon.InfiniteAmmo)
                {
                    // Top-up example: 3 of 12 in the clip asks for 9. If the inventory holds only
                    // 5, numRemoved is 5 and the clip becomes 8.
                    numRemoved = inventory.RemoveAmmo(weapon.LoadedAmmo.Type, weapon.LoadedAmmo.Effect, weapon.ClipSize - weapon.BulletsRemainingInClip);
                    weapon.BulletsRemainingInClip += numRemoved;
                }
            }
            else
            {
                // If this call is to reload with a different type, add the current loaded ammo back to the inventory then load the new one.
                if (!weapon.InfiniteAmmo)
                {
                    // The rounds still in the clip go back to the inventory under their own type
                    // and effect before the new stack is loaded, so none are lost in the swap.
                    inventory.AddAmmo(weapon.LoadedAmmo.Type, weapon.LoadedAmmo.Effect, weapon.BulletsRemainingInClip);
                    weapon.BulletsRemainingInClip = 0;
                }

                weapon.LoadedAmmo = inventory.GetAmmo(type, effect);

                if (!weapon.InfiniteAmmo)
                {
                    numRemoved = inventory.RemoveAmmo(type, effect, weapon.ClipSize);
                    weapon.BulletsRemainingInClip = numRemoved;
                }
            }
        }
        else
        {
            weapon.LoadedAmmo = inventory.GetAmmo(type, effect);
            if (!weapon.InfiniteAmmo)
            {
                numRemoved = inventory.RemoveAmmo(type, effect, weapon.ClipSize);
                weapon.BulletsRemainingInClip = numRemoved;
            }
        }
        // If no ammo can be removed, then just find the ammo type with the highest quantity.
        if (numRemoved == 0 && weapon.BulletsRemainingInClip == 0 && !weapon.InfiniteAmmo)
        {
            Ammo highestAmmo = inventory.GetBiggestStackOfAmmoOfType(type);
            if (highestAmmo != null)
            {
                weapon.LoadedAmmo = highestAmmo;
                numRemoved = inventory.RemoveAmmo(highestAmmo.Type, highestAmmo.Effect, weapon.ClipSize);
                weapon.BulletsRemainingInClip = numRemoved;
            }
        }
    }

    /// <summary>
    /// Runs on the SwitchToAmmo event. The ammo's type picks the weapon. Nothing happens if that
    /// weapon is not owned, or if this exact ammo is already loaded in the equipped weapon.
    /// EquippedWeapon must be non-null for the check on the next line.
    /// </summary>
    public void EquipAmmo(Ammo theAmmo)
    {
        // Equip the weapon
        if (!inventory.HasWeapon(WeaponFromAmmoType(theAmmo.Type)))
            return;

        if (theAmmo == EquippedWeapon.LoadedAmmo && EquippedWeapon.Type == WeaponFromAmmoType(theAmmo.Type))
            return;

        // The weapon is equipped even if SwitchAmmo then refuses because of the movement state or
        // an open switching window.
        EquipWeapon(WeaponFromAmmoType(theAmmo.Type));

        SwitchAmmo(theAmmo);
        events_manager.FireInventoryUpdated(theAmmo);
        events_manager.FireUpdateHUD(inventory, EquippedWeapon, health, reloading);
    }

    /// <summary>
    /// Round gives AssaultRifle, Shell gives Shotgun, Rocket gives Rocketlauncher, Grenade gives
    /// Grenadelauncher and EnergyPack gives Beamweapon. Any other ammo type gives Count.
    /// </summary>
    public DarkMatterEnums.Weapons WeaponFromAmmoType(DarkMatterEnums.AmmoTypes theType)
    {
        switch (theType)
        {
            case (DarkMatterEnums.AmmoTypes.Round):
                return DarkMatterEnums.Weapons.AssaultRifle;
            case (DarkMatterEnums.AmmoTypes.Shell):
                return DarkMatterEnums.Weapons.Shotgun;
            case (DarkMatterEnums.AmmoTypes.Rocket):
                return DarkMatterEnums.Weapons.Rocketlauncher;
            case (DarkMatterEnums.AmmoTypes.Grenade):
                return DarkMatterEnums.Weapons.Grenadelauncher;
            case (DarkMatterEnums.AmmoTypes.EnergyPack):
                return DarkMatterEnums.Weapons.Beamweapon;
        }
        return DarkMatterEnums.Weapons.Count;
    }

    public void EquipWeapon(DarkMatterEnums.Weapons type)
    {
        // This must run before EquippedWeapon changes, so that OnAutoFiringStateChanged stops the
        // beam sound on the old weapon's model and not the new one's.
        this.IsAutoFiring = false;
        if (EquippedWeapon != null)
            EquippedWeapon.Model.enableWeapon(false); // put the old one away.

        // inventory.GetWeapon must return a weapon for type, because its Model is used on the next
        // line.
        EquippedWeapon = inventory.GetWeapon(type);
        EquippedWeapon.Model.enableWeapon(true); // bring on the new weapon!

        // The new weapon's position in the world will be wrong, so fix that.
        EquippedWeapon.Model.reParent(this.WeaponHand);

        // If the new weapon was left in the middle of a reload, the reload animation and the
        // weapon's reload start again.
        if (reloading)
        {
            movement.ChangeState(PlayerEnums.PlayerState.reloading);
            EquippedWeapon.Reload();
        }
        events_manager.FireWeaponEquipped(EquippedWeapon);
        // The HUD is sent false for reloading here, whatever the new weapon's state is.
        events_manager.FireUpdateHUD(inventory, EquippedWeapon, health, false);
    }
    #endregion
    // Update is called once per frame
    void Update()
    {
        // While time is paused, auto-fire is cleared, so fire has to be pressed again after
        // unpausing.
        if (Game.IsTimePaused())
        {
            this.IsAutoFiring = false;
            this.WantsAutoFire = false;
            return;
        }

        // While health is regenerating, the HUD is pushed every frame so the bar keeps up.
        if (this.health.RegeneratedUnitsPerSecond > 0f)
        {
            events_manager.FireUpdateHUD(inventory, EquippedWeapon, health, reloading);
        }

        if (EquippedWeapon != null)
        {
            if (this.WantsAutoFire && this.EquippedWeapon.CanAutoFire())
            {
                this.PlayerWantsToFire();
            }

            this.EquippedWeapon.LookingDownSights = this.movement.IronSighted;
            this.anim.FollowSpeed = this.EquippedWeapon.FollowSpeed;

            // Make sure we're not reloading
            if (reloading == true)
            {
                // UpdateReloadingState may end the reload, so reloading is read again right after
                // it to catch the frame on which the reload finishes.
                EquippedWeapon.UpdateReloadingState();
                if (reloading == false)
                {
                    movement.ChangeState(PlayerEnums.PlayerState.idle);
                    if (EquippedWeapon.InfiniteAmmo)
                    {
                        // For infinite ammo this passes Round and Standard. LoadWeapon fills the
                        // clip only if Standard is listed in the weapon's AmmoRestrictions.
                        LoadWeapon(EquippedWeapon, DarkMatterEnums.AmmoTypes.Round, DarkMatterEnums.AmmoEffects.Standard);
                    }
                    else
                    {
                        LoadWeapon(EquippedWeapon, EquippedWeapon.LoadedAmmo.Type, EquippedWeapon.LoadedAmmo.Effect);
                    }

                    events_manager.FireUpdateHUD(inventory, EquippedWeapon, health, reloading);
                }
            }

            // Both switching timers are cleared only while a weapon is equipped.
            if (switchingWeapon == true)
            {
                if (Time.time > finishedSwitchingWeaponTime)
                {
                    switchingWeapon = false;
                }
            }
            if (switchingAmmo == true && Time.time > finishedSwitchingAmmo)
            {
                switchingAmmo = false;
            }
        }
    }

    /// <summary>
    /// Sets or reads the movement component's frozen flag; nothing else is changed.
    /// </summary>
    public void freezePlayer(bool frozen)
    {
        movement.frozen = frozen;
    }

    public bool freezePlayer()
    {
        return movement.frozen;
    }

    /// <summary>
    /// Any result from SlopeOrLedge other than Air counts as grounded.
    /// </summary>
    public bool IsGrounded()
    {
        return (movement.SlopeOrLedge() != PlayerMovement.Gradient.Air);
    }
}
