/*
 * Keeps two timers stored in WorldState: time since the last door kill, and time spent
 * continuously low on ammo. When both pass their thresholds it raises notification 83 and resets
 * both. Load runs in Start, while Save runs every frame and on each door kill, so a new Start
 * resumes from the stored values.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoorNarration : MonoBehaviour 
{
	public float LowAmmoThreshold = 60f;
	public float DoorKillThreshold = 3600f;

	private const string DoorKillTimerId = "DoorKillTimer";
	private const string LowAmmoTimerId = "LowAmmoTimer";
	
	private float doorKillTimer;
	private float lowAmmoTimer;

	private Inventory inventory;

	void Start () 
	{
		events_manager.DoorKill += DoorKill;
		inventory = GetComponent<Inventory>();

		Load();
	}

	void OnDestroy()
	{
		events_manager.DoorKill -= DoorKill;
	}

	void Update()
	{

		doorKillTimer += Time.deltaTime;

		// Ammo counts as low when no ammo entry holds more than 10. An empty ammo list also counts
		// as low.
		bool lowAmmo = true;
		List<Ammo> allAmmo =  inventory.GetAllAmmo();
		foreach(Ammo ammo in  allAmmo)
		{
			if (ammo.Quantity > 10)
			{
				lowAmmo = false;
			}
		}

		if (lowAmmo)
		{
			lowAmmoTimer += Time.deltaTime;
		}
		else
		{
			lowAmmoTimer = 0;
		}

		if (lowAmmoTimer > LowAmmoThreshold && doorKillTimer > DoorKillThreshold)
		{
			events_manager.NotificationAdd(83);
			lowAmmoTimer = 0;
			doorKillTimer = 0;
		}

		Save();
	}

	void DoorKill()
	{
		doorKillTimer = 0;
		Save();
	}

	void Load()
	{
		WorldState.Instance.GetFloatState(DoorKillTimerId, out doorKillTimer);
		WorldState.Instance.GetFloatState(LowAmmoTimerId, out lowAmmoTimer);
	}
	
	void Save()
	{
		WorldState.Instance.SaveFloatState(DoorKillTimerId, doorKillTimer);
		WorldState.Instance.SaveFloatState(LowAmmoTimerId, lowAmmoTimer);
	}
}
