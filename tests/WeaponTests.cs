/*
 * Drives the player's weapons through input and events: firing, reloading, switching, saving the
 * clip, grenades, modules and the ammo lookup tables. For each test the constructor builds an
 * armed player rig, gives its inventory shotgun and rifle prefabs and advances two frames. PickUp
 * raises the same pickup event a weapon pickup would, with settings taken from DMConstants.
 * Handlers a test adds to events_manager's static events are removed in a finally block so they
 * cannot outlive that test.
 */
using UnityEngine;
using Xunit;
using AmmoType = DarkMatterEnums.AmmoTypes;
using Gun = DarkMatterEnums.Weapons;

// Weapons: the player picks up a weapon, fires it (hitscan rounds into an enemy), reloads from the
// inventory's ammo, and modules change the weapon's stats.
public class WeaponTests
{
	readonly Player player;
	readonly Inventory inventory;

	public WeaponTests()
	{
		Scene.New();
		player = PlayerRig.Armed(new Vector3(-1.5f, 0f, 0f));
		inventory = player.GetComponent<Inventory>();
		// Only these two weapon prefabs are set here; the grenade test adds its launcher prefab
		// itself.
		inventory.ShotgunPrefab = Scene.WeaponPrefab("pre_shotgun", Gun.Shotgun);
		inventory.AssaultRiflePrefab = Scene.WeaponPrefab("pre_assaultrifle", Gun.AssaultRifle);
		Scene.Frames(2);
	}

	void PickUp(Gun type)
	{
		// Weapon and ammo settings both come from DMConstants for the same type, so the pickup
		// brings that weapon's starting rounds.
		events_manager.FirePlayerPickedUpWeapon(DMConstants.GetWeaponSettings(type), DMConstants.GetWeaponAmmoSettings(type));
	}

	[Fact]
	public void FiringSpendsARoundHitsTheEnemyAndReloadRefillsTheClipFromAmmo()
	{
		DamageablePart enemy = Scene.Enemy(100);
		enemy.gameObject.layer = 11;
		// A 1 x 3 x 2 box at (4, 1.5, 0) lies on the aim line, so hitscan pellets strike it.
		enemy.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 3f, 2f);
		enemy.transform.position = new Vector3(4f, 1.5f, 0f);
		Scene.Aim(enemy.transform.position);
		int fired = 0, impacts = 0;
		events_manager.WeaponFiredDelegate onFired = () => fired++;
		events_manager.impactEvent onImpact = (point, normal, incoming, entity, effect, ammo, origin, damageable, target) => impacts++;
		// These events are static and outlive this test instance, hence the removal in finally.
		events_manager.WeaponFired += onFired;
		events_manager.weaponImpactHere += onImpact;
		try
		{
			// The shotgun comes with 12 shells: 6 loaded, 6 kept.
			PickUp(Gun.Shotgun);
			Weapon shotgun = player.EquippedWeapon;
			Assert.Equal(6, shotgun.BulletsRemainingInClip);

			Scene.Click(0);
			Assert.Equal(5, shotgun.BulletsRemainingInClip);
			Assert.Equal(1, fired);
			// One click spends one shell but fires five pellets; at 18 damage each, the enemy's
			// 100 health drops to 10.
			Assert.Equal(5, impacts);
			Assert.Equal(100 - 5 * 18, enemy.entity.Health, 3);

			Scene.Press(KeyCode.R);
			Assert.True(shotgun.Reloading);
			Scene.Frames(100);
			Assert.False(shotgun.Reloading);
			Assert.Equal(6, shotgun.BulletsRemainingInClip);
			// Reload moves one kept shell into the clip: clip 5 back to 6, kept shells 6 down to
			// 5.
			Assert.Equal(5, inventory.GetAmmo(AmmoType.Shell, DarkMatterEnums.AmmoEffects.Standard).Quantity);

			// A new weapon is drawn at once; the wheel switches back.
			PickUp(Gun.AssaultRifle);
			Assert.Equal(Gun.AssaultRifle, player.EquippedWeapon.Type);
			PlayerLoop.SetAxis("Mouse ScrollWheel", 1f);
			Scene.Frames(1);
			// The axis goes back to 0 so the next frame does not scroll again.
			PlayerLoop.SetAxis("Mouse ScrollWheel", 0f);
			Scene.Frames(1);
			Assert.Same(shotgun, player.EquippedWeapon);
		}
		finally
		{
			events_manager.WeaponFired -= onFired;
			events_manager.weaponImpactHere -= onImpact;
		}
	}

	// The rounds left in a weapon's clip go into the save and are back in it on the next level start.
	[Fact]
	public void TheRoundsLeftInTheClipAreSavedAndRestored()
	{
		PickUp(Gun.Shotgun);
		Scene.Aim(new Vector3(4f, 1.5f, 0f));
		Scene.Click(0);
		Assert.Equal(5, player.EquippedWeapon.BulletsRemainingInClip);
		// The clip state goes into the save here, before the loop reset rebuilds the player.
		WorldState.Instance.FirePreSave();

		PlayerLoop.Reset();
		Inventory loaded = PlayerRig.Armed(new Vector3(-1.5f, 0f, 0f)).GetComponent<Inventory>();
		loaded.ShotgunPrefab = Scene.WeaponPrefab("pre_shotgun", Gun.Shotgun);
		Scene.Frames(2);
		// The restored clip holds the 5 rounds left after the shot, and the 6 kept shells are
		// untouched since no reload happened.
		Assert.Equal(5, loaded.GetWeapon(Gun.Shotgun).BulletsRemainingInClip);
		Assert.Equal(6, loaded.GetAmmo(AmmoType.Shell, DarkMatterEnums.AmmoEffects.Standard).Quantity);
	}

	[Fact]
	public void GrenadeFliesDetonatesOnItsTimerAndTheBlastDamagesTheEnemyInReach()
	{
		DamageablePart enemy = Scene.Enemy(100);
		enemy.gameObject.AddComponent<BoxCollider>();
		enemy.gameObject.AddComponent<Rigidbody>();
		enemy.transform.position = new Vector3(6f, 1.5f, 0f);
		DamageablePart far = Scene.Enemy(100);
		far.gameObject.AddComponent<BoxCollider>();
		far.gameObject.AddComponent<Rigidbody>();
		far.transform.position = new Vector3(12f, 1.5f, 0f);
		inventory.GrenadeLauncherPrefab = Scene.WeaponPrefab("pre_grenadelauncher", Gun.Grenadelauncher);
		inventory.GrenadeLauncherPrefab.GetComponent<Explosive>().Velocity = 1f;
		Scene.Aim(new Vector3(10f, 1.5f, 0f));
		PickUp(Gun.Grenadelauncher);

		Scene.Click(0);
		var grenade = (ExplosiveObject)Object.FindObjectOfType(typeof(ExplosiveObject));
		Vector3 start = grenade.transform.position;
		// Untouched, it detonates once its timer has run from DetonationTime down to -DetonationTime.
		Scene.Frames((int)(2 * grenade.DetonationTime / 0.02f) - 10);
		Assert.True(grenade.gameObject.activeSelf);
		Assert.True(grenade.transform.position.x > start.x + 5f);
		Assert.Equal(100f, enemy.entity.Health);
		Scene.Frames(20);

		Assert.False(grenade.gameObject.activeSelf);
		// Only the enemy at x 6, near the grenade's path, takes the 25 blast damage; the one at x
		// 12 is out of reach.
		Assert.Equal(100f - 25f, enemy.entity.Health);
		Assert.Equal(100f, far.entity.Health);
	}

	[Fact]
	public void ModulesMultiplyTheStatsAndRemovingOneReturnsTheSurplusRounds()
	{
		PickUp(Gun.AssaultRifle);
		Weapon rifle = player.EquippedWeapon;
		var icon = icon_manager.GetInventoryIcon(icon_manager.InventoryIcon.DamageModule);
		events_manager.FirePlayerPickedUpWeaponModule(new ModuleSettings { Type = WeaponModuleType.Clip, ClipSizeMultiplier = 1.3f, Icon = icon });
		events_manager.FirePlayerPickedUpWeaponModule(new ModuleSettings { Type = WeaponModuleType.Damage, DamageMultiplier = 1.5f, Icon = icon });
		events_manager.FirePlayerPickedUpWeaponModule(new ModuleSettings { Type = WeaponModuleType.Damage, DamageMultiplier = 1.5f, Icon = icon });
		WeaponModule[] modules = inventory.GetWeaponModules();
		// Using each picked-up module fits it to the equipped rifle, which takes it out of the
		// inventory's clip module count.
		foreach (WeaponModule m in modules) m.Use();

		// 24 × 1.3 = 31.2 floors to 31; two 1.5 damage modules stack to 2.25.
		Assert.Equal(31, rifle.ClipSize);
		Assert.Equal(18 * 2.25f, rifle.DamagePerProjectile, 3);
		Assert.Equal(0, inventory.ClipModuleCount);

		Scene.Press(KeyCode.R);
		Scene.Frames(60);
		Assert.Equal(31, rifle.BulletsRemainingInClip);
		// Clip and reserve together hold 48 rounds here, so filling the larger 31-round clip
		// leaves 17.
		Assert.Equal(48 - 31, inventory.GetAmmo(AmmoType.Round, DarkMatterEnums.AmmoEffects.Standard).Quantity);

		modules[0].Use();
		// Using the first two modules again takes them off: the clip shrinks back to 24, its 7
		// surplus rounds return to the reserve, and one 1.5 damage multiplier remains.
		modules[1].Use();
		Assert.Equal(24, rifle.ClipSize);
		Assert.Equal(24, rifle.BulletsRemainingInClip);
		Assert.Equal(48 - 24, inventory.GetAmmo(AmmoType.Round, DarkMatterEnums.AmmoEffects.Standard).Quantity);
		Assert.Equal(18 * 1.5f, rifle.DamagePerProjectile, 3);
		Assert.Equal(1, inventory.ClipModuleCount);
	}

	[Fact]
	public void APrecisionModuleNarrowsTheAimedConeOfFire()
	{
		PickUp(Gun.AssaultRifle);
		Weapon rifle = player.EquippedWeapon;
		events_manager.FirePlayerPickedUpWeaponModule(inventory.CreatePrecisionModule());
		inventory.GetWeaponModules()[0].Use();

		Assert.Equal(1.0f * inventory.PrecisionMultiplier, rifle.AimingConeOfFire, 3);
		// The precision module narrows only the aimed cone; the hip-fire cone stays at 5.
		Assert.Equal(5.0f, rifle.ConeOfFire, 3);
	}

	/// <summary>
	/// Each row maps an ammo type to its weapon, the weapon's name, the ammo maximum and the ammo
	/// name; Fluid maps to Gun.Count, which reads "No such weapon", and the last two rows expect
	/// the literal "wrong" as their ammo name.
	/// </summary>
	[Theory]
	[InlineData(AmmoType.Round, Gun.AssaultRifle, "#AssaultRifle", 250, "#25mmRounds")]
	[InlineData(AmmoType.Shell, Gun.Shotgun, "#Shotgun", 120, "#12Gauge")]
	[InlineData(AmmoType.EnergyPack, Gun.Beamweapon, "#EnergyBeamer", 100, "wrong")]
	[InlineData(AmmoType.Fluid, Gun.Count, "No such weapon", 100, "wrong")]
	public void AmmoTypeMapsToItsWeaponNameLimitAndAmmoName(AmmoType ammo, Gun weapon, string weaponName, int max, string ammoName)
	{
		Assert.Equal(weapon, DMConstants.GetWeaponForAmmoType(ammo));
		Assert.Equal(weaponName, DMConstants.WeaponName(weapon));
		Assert.Equal(max, DMConstants.returnMaxAmmo(ammo));
		Assert.Equal(ammoName, DMConstants.AmmoName(ammo, DarkMatterEnums.AmmoEffects.Standard));
	}
}
