/*
 * Holds one seeker's flags, tuning values, animation names and five cooldowns; Update ticks every
 * cooldown once a frame, and each events_manager WeaponFired event latches PlayerFiredWeapon to
 * true, which this class never clears.
 */
using UnityEngine;

/// <summary>
/// Per-seeker state read and written by its behaviour-tree nodes. The cooldowns are built at Start
/// from the inspector times.
/// </summary>
public class SeekerContext : MonoBehaviour
{
	public bool RunningAway;
	public bool SeenPlayer;
	public bool Hiding;
	public bool Shielded;
	public bool Berserk;
	public bool PlayerFiredWeapon;

	public int RunAwayChance;
	public float levelOfAnger;
	public float TeleportDistance;
	public float BeginTeleportDistance;

	public string RunAnim;
	public string ShieldAnim;
	public string TauntAnim;
	public string ThrowAnim;

	public float TimeBetweenRuns = 5;
	public float TimeBetweenShields = 3;
	public float ShieldTime = 3;
	public float TimeBetweenTeleports = 4;
	public float TimeBetweenThrows = 3;

	public Cooldown RunCooldown { get; private set; }
	public Cooldown ShieldCooldown { get; private set; }
	public Cooldown ShieldTimer { get; private set; }
	public Cooldown TeleportCooldown { get; private set; }
	public Cooldown ThrowCooldown { get; private set; }

	void Start()
	{
		// The handler is added to a static event here and removed in OnDestroy, so a destroyed
		// seeker is not left on the event's list.
		events_manager.WeaponFired += WeaponFired;
		// Each Cooldown gets its inspector time as both constructor arguments; changing those
		// times after Start does not reach the cooldowns.
		RunCooldown = new Cooldown(TimeBetweenRuns, TimeBetweenRuns);
		ShieldCooldown = new Cooldown(TimeBetweenShields, TimeBetweenShields);
		ShieldTimer = new Cooldown(ShieldTime, ShieldTime);
		TeleportCooldown = new Cooldown(TimeBetweenTeleports, TimeBetweenTeleports);
		ThrowCooldown = new Cooldown(TimeBetweenThrows, TimeBetweenThrows);
	}

	void OnDestroy()
	{
		events_manager.WeaponFired -= WeaponFired;
	}

	void WeaponFired()
	{
		PlayerFiredWeapon = true;
	}

	/// <summary>
	/// Unity runs Start before the first Update, so the cooldowns exist by the first tick.
	/// </summary>
	void Update()
	{
		RunCooldown.Update();
		ShieldCooldown.Update();
		ShieldTimer.Update();
		TeleportCooldown.Update();
		ThrowCooldown.Update();
	}
}
