/*
 * Runtime state of one weapon, built from WeaponSettings and scaled by inserted WeaponModules.
 * Each effective stat is a base value times a multiplier: InsertModule multiplies a module's
 * factors in and RemoveModule divides them back out, so the properties follow the modules
 * currently in place. Fire checks nextFireTime and the clip count, gets an aim direction from
 * GetFireDirection, and then FireWeapon spawns ProjectilesPerShot projectiles fanned across the
 * cone by GetProjectileDirection. Reload only starts a timer, and UpdateReloadingState has to keep
 * being called to end it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weapon : Item
{
    //Private Members
    private int damagePerProjectile;                                               //The damage inflicted by each projectile when the weapon is fired.
    private float coneOfFire;                                                      //The cone in which the weapon's projectiles are spawned when fired.
    private float aimingConeOfFire;
    public float depthSpread;
    public float recoil;
    private float rateOfFire;                                                      //Projectiles spawned per second
    private float reloadTime;
    private int clipSize;
    private float nextFireTime;
    private WeaponModule[] Modules;

    private float DamageMultiplier;
    private float RateOfFireMultiplier;
    private float ConeOfFireMultiplier;
    private float AimingConeOfFireMultiplier;
    private float ClipSizeMultiplier;
    private float ReloadTimeMultiplier;
    private float VibrationDuration;
    private float VibrationForcePercent;

    /// <summary>
    /// Bitmask combining layers 11, 13 and 15.
    /// </summary>
    private LayerMask sceneMask = (1 << 11) | (1 << 13) | (1 << 15);

    public List<DarkMatterEnums.AmmoEffects> AmmoRestrictions;
    public bool InfiniteAmmo;

    //Public Members
    public DarkMatterEnums.Weapons Type;                                       //The type of weapon. For HUD display.
    public WeaponClass Class;  
    public float FollowSpeed;
	public float Offset;                                                           //Distance from player to spawn the projectiles.
	public float Range;                                                            //The range for tracer fire before despawning.
	public int ProjectilesPerShot;                                                 //Projectiles spawned upon firing the weapon.
	public float ProjectileSpread;   
    public int NumberOfUpgradeSlots;
    public DarkMatterEnums.AmmoTypes AmmoType;

    //Properties
    public float DamagePerProjectile { get { return damagePerProjectile * DamageMultiplier; } }
    public float ConeOfFire { get { return coneOfFire * ConeOfFireMultiplier; } }
    public float AimingConeOfFire { get { return aimingConeOfFire * AimingConeOfFireMultiplier; } }
    public float RateOfFire { get { return rateOfFire * RateOfFireMultiplier; } }
    public float ReloadTime { get { return reloadTime * ReloadTimeMultiplier; } }
    /// <summary>
    /// Rounded down, so a base of 30 with a 1.25 clip multiplier gives 37, not 37.5.
    /// </summary>
    public int ClipSize { get { return Mathf.FloorToInt(clipSize * ClipSizeMultiplier); } }
    public bool Reloading { get; private set; }
    /// <summary>
    /// Absolute Time.time at which the running reload ends; Reload sets it.
    /// </summary>
    public float FinishedReloadingTime { get; private set; }
    public bool LookingDownSights { get; set; }
    public Ammo LoadedAmmo { get; set; }

    /// <summary>
    /// Fire decrements this and RemoveModule can lower it, but neither reload method refills it.
    /// </summary>
    public int BulletsRemainingInClip { get; set; }

    //Accessors
    public WeaponModel Model { get; set; }
    public Projectile Projectile { get; set; }

    public Weapon(WeaponSettings settings)
    {
        Type = settings.Type;
        Class = settings.Class;
        FollowSpeed = settings.FollowSpeed;
        damagePerProjectile = settings.DamagePerProjectile;
        ProjectilesPerShot = settings.ProjectilesPerShot;
		coneOfFire = settings.ConeOfFire;
        aimingConeOfFire = settings.AimingConeOfFire;
        depthSpread = settings.ZSpread;
        recoil = settings.recoil;
		rateOfFire = settings.RateOfFire;
		ProjectileSpread = settings.ProjectileSpread;
        reloadTime = settings.ReloadTime;
        clipSize = settings.ClipSize;
        NumberOfUpgradeSlots = settings.NumberOfUpgradeSlots;
        AmmoType = settings.AmmoType;
        InfiniteAmmo = settings.InfiniteAmmo;
        // Copied into a new list, so later edits to either list do not affect the other.
        AmmoRestrictions = new List<DarkMatterEnums.AmmoEffects>(settings.AmmoRestrictions);
		Offset = settings.Offset;
        Range = settings.Range;
        VibrationDuration = settings.VibrationDuration;
        VibrationForcePercent = settings.VibrationForcePercent;

        // One entry per upgrade slot, all null at first; InsertModule and WeaponModule.Use treat
        // null as a free slot.
        Modules = new WeaponModule[NumberOfUpgradeSlots];

        // Neutral multipliers, so the properties return the base settings until a module is
        // inserted.
        DamageMultiplier = 1.0f;
        RateOfFireMultiplier = 1.0f;
        ConeOfFireMultiplier = 1.0f;
        AimingConeOfFireMultiplier = 1.0f;
        ClipSizeMultiplier = 1.0f;
        ReloadTimeMultiplier = 1.0f;

        Icon = settings.Icon;

        InUse = true;
    }

    //Subroutines
    private void FireWeapon(Vector3 baseDirection)
    {
        // Spawns every projectile of one shot along baseDirection; Fire calls it after its timing
        // and clip checks, and it uses up no ammo itself.
        Debug.DrawRay(Model.weaponMuzzle.position, baseDirection, Color.white, 10);

        input_manager.RumbleAdd(VibrationForcePercent, VibrationDuration);

        // While aiming down sights, AimingConeOfFire replaces ConeOfFire for every projectile of
        // this shot.
        float adjustedConeOfFire = LookingDownSights ? AimingConeOfFire : ConeOfFire;

        for (int i = 0; i < ProjectilesPerShot; i++)
        {
            Vector3 projectileDirection = GetProjectileDirection(i, ProjectilesPerShot, adjustedConeOfFire, ProjectileSpread, baseDirection);
            // Long-class weapons get 15% more damage while aiming, e.g. 20 becomes 23; other
            // classes and hip fire use DamagePerProjectile unchanged.
            float damage = (LookingDownSights == true && Class == WeaponClass.Long) ? (DamagePerProjectile * 1.15f) : DamagePerProjectile;

            Debug.DrawRay(Model.weaponMuzzle.position, projectileDirection * 10, Color.red, 1.0f);

            // The handgun always fires standard rounds, and this branch never reads LoadedAmmo.
            if (Type == DarkMatterEnums.Weapons.Handgun)
            {
                Projectile.Fire(Model.weaponMuzzle.position, projectileDirection, DarkMatterEnums.AmmoTypes.Round, DarkMatterEnums.AmmoEffects.Standard, damage, Range, TranslateWeaponType(Type));
            }
            else
            {
                // Other weapons fire the loaded ammo's type and effect and spawn one unit back
                // from the muzzle along the projectile direction; that direction is normalized
                // only for this offset.
                Projectile.Fire(Model.weaponMuzzle.position - (projectileDirection.normalized), projectileDirection, LoadedAmmo.Type, LoadedAmmo.Effect, damage, Range, TranslateWeaponType(Type));
            }
        }
    }

    /// <summary>
    /// Maps the game's weapon enum to the projectile's WeaponType; the tutorial assault rifle
    /// counts as an assault rifle, and any unlisted value yields None.
    /// </summary>
    private WeaponType TranslateWeaponType(DarkMatterEnums.Weapons weapon)
    {
        switch (weapon)
        {
            case DarkMatterEnums.Weapons.AssaultRifle:
                return WeaponType.AssaultRifle;
            case DarkMatterEnums.Weapons.AssaultRifleTutorial:
                return WeaponType.AssaultRifle;
            case DarkMatterEnums.Weapons.Beamweapon:
                return WeaponType.BeamWeapon;
            case DarkMatterEnums.Weapons.Grenadelauncher:
                return WeaponType.GrenadeLauncher;
            case DarkMatterEnums.Weapons.Handgun:
                return WeaponType.Handgun;
            case DarkMatterEnums.Weapons.Rocketlauncher:
                return WeaponType.RocketLauncher;
            case DarkMatterEnums.Weapons.Shotgun:
                return WeaponType.Shotgun;
            default:
                return WeaponType.None;
        }
    }

    /// <summary>
    /// Returns the shot direction in the XY plane. By default it is the flashlight's local +X axis
    /// in world space, with z dropped. With keyboard and mouse, when the cursor x is not strictly
    /// between the muzzle x and the shoulder x, it aims from a point Offset above the shoulder
    /// toward the cursor instead.
    /// </summary>
    public Vector3 GetFireDirection(Vector3 shoulderPosition)
    {
        Vector3 baseDirection = Model.Flashlight.transform.TransformDirection(new Vector3(1, 0, 0));
        // Dropping z keeps aiming in the XY plane; the vector is normalized afterward because
        // flattening shortens it.
        baseDirection = new Vector3(baseDirection.x, baseDirection.y, 0.0f);
        baseDirection.Normalize();

        Vector3 result = baseDirection;

        if (input_manager.PreferredControlMode == DMInputControlMode.KBMouse)
        {
                float mouseX = Mouse.Position.x;    
                float weaponX = Model.weaponMuzzle.position.x;
                float playerX = shoulderPosition.x;

                // The comparisons are strict, so a cursor exactly level with the muzzle or
                // shoulder on x counts as outside the area.
                bool mouseInsideGunAndPlayerArea = (mouseX > weaponX && mouseX < playerX) || (mouseX > playerX && mouseX < weaponX);

                //If the mouse cursor is not in the area defined by the weapon X position and player x position
                if (mouseInsideGunAndPlayerArea == false)
                {
                    Vector3 WeaponPosition = shoulderPosition + new Vector3(0.0f, Offset, 0.0f);
                    Vector3 mouseDirection = new Vector3(Mouse.Position.x, Mouse.Position.y, 0.0f) - new Vector3(WeaponPosition.x, WeaponPosition.y, 0.0f);
                    mouseDirection.Normalize();
                    
                    // Flips the mouse direction when it has a negative dot product with the
                    // flashlight direction, e.g. flashlight (1,0,0) and mouse direction
                    // (-0.6,0.8,0) give (0.6,-0.8,0).
                    result = (Vector3.Dot(mouseDirection, baseDirection) > 0) ? mouseDirection : -mouseDirection;

                    Debug.DrawRay(WeaponPosition, result * 10, Color.blue, 10.0f);
                }
        }

        return result;
    }
	
	/// <summary>
	/// Starts a timed reload; the duration uses ReloadTime as it is at this moment, so modules
	/// changed during the reload do not alter it. BulletsRemainingInClip is left untouched.
	/// </summary>
	public void Reload()
	{
		Model.playReloadingSound();
        Reloading = true;
		FinishedReloadingTime = Time.time + ReloadTime;
	}

	/// <summary>
	/// Must be polled, e.g. each frame; Reloading stays true until the first call after
	/// FinishedReloadingTime, which clears it and plays the cocking sound once.
	/// </summary>
	public void UpdateReloadingState()
	{
		if(Reloading && (Time.time > FinishedReloadingTime))
		{
			Reloading = false;
			Model.playCockingSound();
		}
	}
	
    public void Fire(Vector3 shoulderPosition)
    {
        // Only fires strictly after nextFireTime. A dry fire plays the empty sound without moving
        // nextFireTime, so it can repeat on every call.
        if(Time.time > nextFireTime)
        {
            if(BulletsRemainingInClip > 0)
            {
                Vector3 direction = GetFireDirection(shoulderPosition);

                Model.fireMuzzleParticles(direction);
                FireWeapon(direction);
                // The cooldown is the reciprocal of RateOfFire, e.g. 10 shots per second gives 0.1
                // s between shots.
                nextFireTime = Time.time + (1/RateOfFire);
                // One clip round is spent per shot whatever ProjectilesPerShot is, so 8 pellets
                // still cost one round.
                --BulletsRemainingInClip;
            }
            else
            {
                //Play empty sound;
                Model.playEmptySound();
            }
        }
    }
    /// <summary>
    /// Checks the same conditions Fire uses before shooting, with no side effects.
    /// </summary>
    public bool canFire()
    {
        if (Time.time > nextFireTime && BulletsRemainingInClip > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// True only for both assault rifle types and the beam weapon.
    /// </summary>
    public bool CanAutoFire()
    {
        return Type == DarkMatterEnums.Weapons.AssaultRifle || Type == DarkMatterEnums.Weapons.AssaultRifleTutorial || Type == DarkMatterEnums.Weapons.Beamweapon;
    }
    
    /// <summary>
    /// Returns one projectile's direction. z gets random jitter within plus or minus depthSpread,
    /// and the vector is then rotated about Z; that rotation leaves z unchanged, and the result is
    /// not renormalized.
    /// </summary>
    private Vector3 GetProjectileDirection(int projectileIndex, int numProjectiles, float coneOfFire, float spread, Vector3 directionBasis)
    {
        directionBasis = new Vector3(directionBasis.x, directionBasis.y, directionBasis.z + Random.Range(-depthSpread, depthSpread));

        float angleInDeg;
        // A single projectile gets a random angle anywhere in the cone. Several are spread evenly
        // from +cone/2 to -cone/2 and each is nudged by up to plus or minus spread/2, e.g. cone 30
        // with 3 projectiles gives 15, 0 and -15 degrees before the nudge. With zero projectiles
        // Fire's loop never calls this.
        if (numProjectiles == 1)
        {
            angleInDeg = Random.Range(coneOfFire / 2.0f, -coneOfFire / 2.0f);
        }
        else
        {
            //standard firing pattern; compute the angle in point on the cone of the range of fire
            angleInDeg = Mathf.Lerp(coneOfFire / 2.0f, -coneOfFire / 2.0f, (float)projectileIndex / (numProjectiles - 1));

            //slight randomization to the firing pattern
            angleInDeg += Random.Range(spread / 2.0f, -spread / 2.0f);
        }

        // The axis is world Z, so the spread stays in the XY aiming plane.
        Quaternion q = Quaternion.AngleAxis(angleInDeg, new Vector3(0, 0, 1));

        return q * directionBasis;
    }

    /// <summary>
    /// Puts a module into a slot and folds its multipliers into the weapon; a slot at or above
    /// NumberOfUpgradeSlots is ignored. An occupied slot is first emptied through RemoveModule, so
    /// the old module's factors are divided out and its inventory count is restored before the new
    /// module is multiplied in.
    /// </summary>
    public void InsertModule(WeaponModule module, int slot, Inventory inventory)
    {
        if (slot < NumberOfUpgradeSlots)
        {
            if (Modules[slot] != null)
            {
                RemoveModule(Modules[slot], slot, inventory);
            }

            Modules[slot] = module;

            // Factors compound, e.g. two 1.2 rate modules give 1.44.
            DamageMultiplier *= module.DamageMultiplier;
            RateOfFireMultiplier *= module.RateOfFireMultiplier;
            ConeOfFireMultiplier *= module.ConeOfFireMultiplier;
            AimingConeOfFireMultiplier *= module.AimingConeOfFireMultiplier;
            ClipSizeMultiplier *= module.ClipSizeMultiplier;
            ReloadTimeMultiplier *= module.ReloadTimeMultiplier;

            // The HUD refresh needs the object tagged "thePlayer"; without one the HUD is skipped
            // but the insertion still completes.
            GameObject player = GameObject.FindGameObjectWithTag("thePlayer");
            if (player != null) { events_manager.FireUpdateHUD(inventory, this, player.GetComponent<DamageableEntity>(), false); }

            //Remove module from inventory module list
            module.InUse = true;
            // The module records its weapon and slot so that IsInsertedIntoWeapon and
            // WeaponModule.Use can find it later.
            module.SetInserted(true);
            module.SetSlot(slot);
            module.SetWeapon(this);

            // Decrements the inventory counter for this module type, which RemoveModule increments
            // again; types outside these five leave the counters unchanged.
            switch (module.ModuleType)
            {
                case WeaponModuleType.Clip:
                    inventory.ClipModuleCount--;
                    break;
                case WeaponModuleType.Damage:
                    inventory.DamageModuleCount--;
                    break;
                case WeaponModuleType.Precision:
                    inventory.PrecisionModuleCount--;
                    break;
                case WeaponModuleType.RateOfFire:
                    inventory.RateOfFireModuleCount--;
                    break;
                case WeaponModuleType.Reload:
                    inventory.ReloadModuleCount--;
                    break;
            }

            // Listeners are notified only after the multipliers, the module's fields and the
            // counts are all updated.
            events_manager.UpdateWeaponModuleCall(this, module, true);
        }
    }

    /// <summary>
    /// Reverses InsertModule: divides the module's multipliers out, trims the clip if it shrank,
    /// frees the slot and restores the inventory count. It clears only the module's InUse flag and
    /// leaves its inserted, slot and weapon fields set; WeaponModule.Use resets those itself.
    /// </summary>
    public void RemoveModule(WeaponModule module, int slot, Inventory inventory)
    {
        if (slot < NumberOfUpgradeSlots)
        {
            // Division undoes the earlier multiplication, e.g. 1.44 / 1.2 leaves 1.2 for the
            // remaining module, up to float rounding.
            DamageMultiplier /= module.DamageMultiplier;
            RateOfFireMultiplier /= module.RateOfFireMultiplier;
            ConeOfFireMultiplier /= module.ConeOfFireMultiplier;
            AimingConeOfFireMultiplier /= module.AimingConeOfFireMultiplier;
            ClipSizeMultiplier /= module.ClipSizeMultiplier;
            ReloadTimeMultiplier /= module.ReloadTimeMultiplier;

            // When removing a clip-enlarging module leaves more rounds than the new ClipSize, the
            // extra rounds go back to the inventory, e.g. base 30 with a 1.5 module: 40 loaded
            // becomes 30 and 10 are returned.
            if (module.ClipSizeMultiplier > 1.0f && BulletsRemainingInClip > ClipSize)
            {
                inventory.AddAmmo(LoadedAmmo.Type, LoadedAmmo.Effect, BulletsRemainingInClip - ClipSize);
                BulletsRemainingInClip = ClipSize;
            }

            GameObject player = GameObject.FindGameObjectWithTag("thePlayer");
            if (player != null) { events_manager.FireUpdateHUD(inventory, this, player.GetComponent<DamageableEntity>(), false); }

            Modules[slot] = null;

            //Remove module from inventory module list
            module.InUse = false;

            switch (module.ModuleType)
            {
                case WeaponModuleType.Clip:
                    inventory.ClipModuleCount++;
                    break;
                case WeaponModuleType.Damage:
                    inventory.DamageModuleCount++;
                    break;
                case WeaponModuleType.Precision:
                    inventory.PrecisionModuleCount++;
                    break;
                case WeaponModuleType.RateOfFire:
                    inventory.RateOfFireModuleCount++;
                    break;
                case WeaponModuleType.Reload:
                    inventory.ReloadModuleCount++;
                    break;
            }

            events_manager.UpdateWeaponModuleCall(this, module, false);
        }
    }

    /// <summary>
    /// Returns the live array, not a copy; empty slots are null, and any change a caller makes
    /// affects the weapon.
    /// </summary>
    public WeaponModule[] GetModules()
    {
        return Modules;
    }
}
