/*
 * Registers this object with the scene's SpawnManager on start, which stores an inactive copy of
 * it. When the object's DamageableEntity reports death, that copy is queued for respawn.
 */
using UnityEngine;

public class Spawn : MonoBehaviour {
		
	private int respawnIndex;
	private SpawnManager spawnManager;
	
	private DamageableEntity entity;

	// Use this for initialization
	void Start () {
		Debug.Log("Start");
		spawnManager = (FindObjectOfType(typeof(SpawnManager)) as SpawnManager);
		respawnIndex = spawnManager.AddSpawn(gameObject);
		
		DamageableEntity entity = GetComponent<DamageableEntity>();
		entity.Died += Died;
	}
	
	void Died(StatusEffect effects, bool explosive, DamageType type)
	{
		Debug.Log("Died");
		spawnManager.Respawn(respawnIndex);
	}
}
