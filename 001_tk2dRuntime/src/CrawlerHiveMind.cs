/*
 * Coordinates crawlers around the player through three exclusive attack positions, left, right and
 * ceiling, each held as a taken flag. A crawler checks availability, reserves a slot and later
 * frees it. A side slot also counts as unavailable while Update's raycasts find something within
 * 2.5 units on that side. A separate list of registered crawlers caps how many may pursue at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class CrawlerHiveMind : MonoBehaviour
{
	public bool showstatuses;
	private bool leftSlot;
	private bool rightSlot;
	private bool ceilingSlot;
	public bool IsLeftSlotDisabled;
	public bool IsRightSlotDisabled;
	private PlayerMovement player;
	private List<BasicCrawler> currentCrawlers = new List<BasicCrawler>();
	private int MaxConcurrentAttackers = 5;

	private void Start()
	{
		// When no tagged player exists yet, this falls back to the player start event.
		GameObject gameObject = GameObject.FindGameObjectWithTag("thePlayer");
		if (gameObject != null)
		{
			player = gameObject.GetComponent<PlayerMovement>();
		}
		else
		{
			events_manager.onPlayerStarting += events_manager_onPlayerStarting;
		}
	}

	private void events_manager_onPlayerStarting(GameObject thisPlayer)
	{
		player = thisPlayer.GetComponent<PlayerMovement>();
	}

	private void Update()
	{
		if (showstatuses)
		{
			UnityEngine.Debug.Log(string.Concat(new object[]
			{
				"right ",
				rightSlot,
				" left ",
				leftSlot,
				" at ",
				Time.time
			}));
		}
		if (player != null)
		{
			// Rays start one unit above the player and run 2.5 units along negative x for the left
			// side and positive x for the right; any hit disables that side.
			bool enabled = !Physics.Raycast(player.transform.position + new Vector3(0f, 1f, 0f), new Vector3(-1f, 0f, 0f), 2.5f);
			bool enabled2 = !Physics.Raycast(player.transform.position + new Vector3(0f, 1f, 0f), new Vector3(1f, 0f, 0f), 2.5f);
			SlotEnabled(PlayerSide.Right, enabled2);
			SlotEnabled(PlayerSide.Left, enabled);
		}
	}

	public void SlotEnabled(PlayerSide side, bool enabled)
	{
		if (side == PlayerSide.Right)
		{
			IsRightSlotDisabled = !enabled;
		}
		else
		{
			IsLeftSlotDisabled = !enabled;
		}
	}

	/// <summary>
	/// This does not check IsLeftSlotDisabled, so callers check LeftAttackSlotAvailable first; it
	/// returns null when the slot is already held.
	/// </summary>
	public AttackSlot ReserveLeftSlot()
	{
		if (!leftSlot)
		{
			leftSlot = true;
			return new AttackSlot
			{
				Side = PlayerSide.Left
			};
		}
		UnityEngine.Debug.Log("reserving left slot at " + Time.time);
		return null;
	}

	public AttackSlot ReserveRightSlot()
	{
		if (!rightSlot)
		{
			rightSlot = true;
			return new AttackSlot();
		}
		UnityEngine.Debug.Log("reserving right slot at " + Time.time);
		return null;
	}

	/// <summary>
	/// Returns false without any change when the ceiling slot is held, and true after taking it.
	/// </summary>
	public bool ReserveCeilingSlot()
	{
		if (ceilingSlot)
		{
			return false;
		}
		ceilingSlot = true;
		return true;
	}

	public bool LeftAttackSlotAvailable()
	{
		bool result = false;
		// Available means the slot is neither reserved nor blocked by the last raycast.
		if (!leftSlot && !IsLeftSlotDisabled)
		{
			result = true;
		}
		return result;
	}

	public bool RightAttackSlotAvailable()
	{
		bool result = false;
		if (!rightSlot && !IsRightSlotDisabled)
		{
			result = true;
		}
		return result;
	}

	public bool CeilingSlotAvailable()
	{
		return !ceilingSlot;
	}

	internal void FreeSlot(AttackSlot slot)
	{
		// Any side other than Right frees the left slot.
		if (slot.Side == PlayerSide.Right)
		{
			rightSlot = false;
		}
		else
		{
			leftSlot = false;
		}
		UnityEngine.Debug.Log("slot freed. right is " + rightSlot + " and left is " + leftSlot + " at " + Time.time);
	}

	public void FreeCeilingSlot()
	{
		ceilingSlot = false;
	}

	internal bool AnySlotAvailable()
	{
		bool result = false;
		if (LeftAttackSlotAvailable() || RightAttackSlotAvailable() || CeilingSlotAvailable())
		{
			result = true;
		}
		return result;
	}

	internal void RegisterActiveCrawler(BasicCrawler thisCrawler)
	{
		// Duplicates are ignored, so the count reflects distinct crawlers.
		if (!currentCrawlers.Contains(thisCrawler))
		{
			currentCrawlers.Add(thisCrawler);
		}
	}

	internal void RemoveActiveCrawler(BasicCrawler thisCrawler)
	{
		if (currentCrawlers.Contains(thisCrawler))
		{
			currentCrawlers.Remove(thisCrawler);
			currentCrawlers.TrimExcess();
		}
	}

	internal int HowManyActiveCrawlers()
	{
		return currentCrawlers.Count;
	}

	internal bool ShouldPursue()
	{
		bool result = false;
		// With the cap of 5, four registered crawlers allow pursuit and five do not.
		if (HowManyActiveCrawlers() < MaxConcurrentAttackers)
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Returns the x offset from thisCrawler to the last listed crawler farther away than three
	/// times its CrowdDistance, or 0 when none is. If thisCrawler is in the list, it sits at
	/// distance 0 and is never chosen.
	/// </summary>
	internal float DistanceToClosestCrawler(BasicCrawler thisCrawler)
	{
		float offsetX = 0f;
		foreach (BasicCrawler current in currentCrawlers)
		{
			if (Vector3.Distance(thisCrawler.transform.position, current.transform.position) > thisCrawler.CrowdDistance * 3f)
			{
				offsetX = current.transform.position.x - thisCrawler.transform.position.x;
			}
		}
		return offsetX;
	}
}
