/*
 * Trigger volume that damages the player while active, at most TicksPerSecond times a second. In
 * breathing hazards it also turns the player's rebreather on inside and off on exit. Its active
 * flag follows the access component's state events, or is forced true when there is none. A saved
 * WorldState value then overrides it.
 */
using UnityEngine;

public class Hazard : MonoBehaviour
{
	public bool Active;
	public float DamagePerTick = 20.0f;
	public float TicksPerSecond = 1.0f;
	public DamageType Type;
	
	/// <summary>
	/// When above zero, Start destroys the object that many seconds later.
	/// </summary>
	public float deathTime;
	private float nextTickTime;

	private string BaseId;
	private DMObjectAccess acs;
	
	public void Start()
	{
		acs = GetComponent<DMObjectAccess>();
		
		if(acs != null)
		{
			acs.StateChange_active += AcsOnStateChangeActive;
		}
		else
		{
			Active = true;
		}
		
		if(deathTime > 0.0f)
		{
			Destroy(this.gameObject, deathTime);
		}
	
		BaseId = utils.BaseId(gameObject);
		// Load runs after the event hookup and the default, so a stored value wins over both.
		Load();
	}
	
	void AcsOnStateChangeActive (bool act)
	{
		Active  = act;
	}
	
	void OnDestroy()
	{
		if(acs != null)
			acs.StateChange_active -= AcsOnStateChangeActive;
	}
	
	private void Load()
	{
		bool isActive;
		if(WorldState.Instance.GetBoolState(CreateId(), out isActive))
		{
			Active = isActive;
		}
	}
	
	private void Save()
	{
		WorldState.Instance.SaveBoolState(CreateId(), Active);
	}
	
	private string CreateId()
	{
		return utils.CombineIds(BaseId, "Hazard", "active");
	}
	
	void OnTriggerStay(Collider other)
	{
		if(Active && other.gameObject.tag.Equals("thePlayer"))
		{
			DamageablePart damageablePart = other.gameObject.GetComponentInChildren<DamageablePart>();
			
			if(Time.time >= nextTickTime)
			{
				damageablePart.TakeDamage(DamagePerTick, false, Type);
				// Example: TicksPerSecond 2 gives a tick every 0.5 s, so 20 damage per tick makes
				// 40 per second.
				nextTickTime = Time.time + (1.0f / TicksPerSecond);
			}

			Inventory inv = other.gameObject.GetComponent<Inventory>();
			if (Type == DamageType.Breathing) 
			{
				Rebreather res = inv.GetRebreather();
				if(res != null)
					res.On = true;
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.tag.Equals("thePlayer"))
		{
			Inventory inv = other.gameObject.GetComponent<Inventory>();
			if (Type == DamageType.Breathing) 
			{
				Rebreather res = inv.GetRebreather();
				if(res != null)
					res.On = false;
			}
		}
	}
}
