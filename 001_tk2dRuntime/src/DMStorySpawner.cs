/*
 * Spawns random enemies from spawnableEnemies at random listed points while active, spaced by
 * spawnCoolDown and limited by living and total counts. Each spawn subscribes to its Died event,
 * so a death lowers the living count and restarts the cooldown. With a LightSensitivity assigned,
 * activity follows its freaked-out state every frame and activateThis is ignored. Otherwise
 * activateThis toggles activity, and reactivating resets the total count.
 */
using System;
using UnityEngine;

public class DMStorySpawner : DMObjectAction
{
	public GameObject[] spawnableEnemies;
	public float spawnCoolDown;
	private float spawnTimer;
	public int maxActiveEnemies;
	public int maxTotalEnemiesToSpawn;
	private int spawnedSoFar;
	public Vector3[] spawnEnemiesHere;
	public bool spawnAtDefault;
	public bool startActive;
	public bool currentlyActive;
	private GameObject checkNext;
	private int livingSpawns;
	public LightSensitivity Lighter;

	private void Awake()
	{
		base.Awaking();
		if (spawnAtDefault)
		{
			// spawnAtDefault puts this object's own position in the first entry, creating a
			// one-entry array when none was set.
			if (spawnEnemiesHere.Length == 0)
			{
				spawnEnemiesHere = new Vector3[1];
			}
			spawnEnemiesHere[0] = base.transform.position;
		}
		currentlyActive = startActive;
	}

	private void Start()
	{
	}

	private void Update()
	{
		processSpawns();
	}

	public override void activateThis(bool beenHit)
	{
		if (Lighter != null)
		{
			return;
		}
		enableThisPoint(!currentlyActive);
	}

	private void processSpawns()
	{
		if (Lighter != null)
		{
			currentlyActive = Lighter.IsFreakedOut();
		}
		if (currentlyActive)
		{
			// A spawn needs the timer below zero, so after activation sets it to 0 the first enemy
			// appears on the following frame.
			if (canStillSpawn() && spawnTimer < 0f)
			{
				spawnTimer = spawnCoolDown;
				spawnEnemy();
			}
			if (spawnTimer >= 0f)
			{
				spawnTimer -= Time.deltaTime;
			}
		}
	}

	private void spawnEnemy()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(spawnableEnemies[UnityEngine.Random.Range(0, spawnableEnemies.Length)], selectSpawnLocation(spawnEnemiesHere), Quaternion.identity) as GameObject;
		livingSpawns++;
		spawnedSoFar++;
		// Each enemy prefab needs deathBehaviourEntity, DMObjectAccess and DamageableEntity
		// components, or these lines throw.
		gameObject.GetComponent<deathBehaviourEntity>().SaveDeath = false;
		gameObject.GetComponent<DMObjectAccess>().InteractiveSet(true, true);
		gameObject.GetComponent<DamageableEntity>().Died += Died;
	}

	private Vector3 selectSpawnLocation(Vector3[] locations)
	{
		if (locations.Length == 1)
		{
			return locations[0];
		}
		return locations[UnityEngine.Random.Range(0, locations.Length)];
	}

	private void Died(StatusEffect effects, bool explosive, DamageType type)
	{
		livingSpawns--;
		spawnTimer = spawnCoolDown;
	}

	private bool canStillSpawn()
	{
		if (livingSpawns >= maxActiveEnemies)
		{
			return false;
		}
		// A total limit of 0 means no total limit. Example: maxActive 2 and total 5 keep at most 2
		// enemies alive and stop after the fifth spawn.
		if (maxTotalEnemiesToSpawn == 0)
		{
			return true;
		}
		if (spawnedSoFar >= maxTotalEnemiesToSpawn)
		{
			return false;
		}
		return true;
	}

	private void enableThisPoint(bool activate)
	{
		if (activate)
		{
			currentlyActive = true;
			spawnTimer = 0f;
			spawnedSoFar = 0;
		}
		else
		{
			currentlyActive = false;
		}
	}
}
