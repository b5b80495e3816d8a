/*
 * Keeps inactive template copies of registered objects. On each player death event, it
 * instantiates and activates a fresh clone for every index queued by Respawn since the last player
 * death, then clears the queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnManager : MonoBehaviour {
	
	private List<GameObject> backups = new List<GameObject>();
	private List<int> spawn = new List<int>();
	
	// Use this for initialization
	void OnEnable () {
		events_manager.onPlayerDeath+= PlayerDeath ;
	}
	
    void OnDisable () 
    {
		events_manager.onPlayerDeath-= PlayerDeath ;
	}
	
	void PlayerDeath (GameObject player) {
		Debug.Log("PlayerDeath");

		foreach(int index in spawn) {
			((GameObject)GameObject.Instantiate(backups[index])).SetActive(true);
		}
		
		spawn.Clear();
	}
		
	public int AddSpawn (GameObject go) {
		Debug.Log("AddSpawn");

		
		GameObject copy = GameObject.Instantiate(go) as GameObject;
		
		copy.SetActive(false);
		
		backups.Add(copy);
		
		
				// The copy was just appended, so this is backups.Count - 1, and Spawn later passes
				// it back to Respawn.
				int thresult = backups.IndexOf(copy);
				return thresult;
	}
	
	public void Respawn (int respawnIndex) {
		Debug.Log("Respawn");
		
		spawn.Add(respawnIndex);
	}
}
