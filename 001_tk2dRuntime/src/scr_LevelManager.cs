/*
 * Sets up a level on start: hooks Save into WorldState's PreSave, reads the narrator state, and
 * collects spawn points and map units into arrays indexed by their own Index. It then restores map
 * unit states and spawns the player at the saved or default spawn point after that point's delay.
 * Choosing a spawn point or starting the player triggers an autosave. Save writes the level name,
 * the spawn index keyed by level, and each map unit's state under the level name plus "mu" plus
 * its index. InitializeMapUnits reads the map unit states back under the same keys.
 */
using UnityEngine;
using System.Linq;
using System;

public class scr_LevelManager : MonoBehaviour {

    public GameObject PlayerObject;
	public float SpawnDelay;

    private Vector3 spawnPosition;
    public Vector3 SpawnPosition { get { return spawnPosition;} }

    private SpawnPointLevel[] spawnPoints;

    private int spawnIndex = 0;
    private string targetLevelName;

    /// <summary>
    /// Both statics survive level loads; the deserializer resets them when a save is read, and a
    /// new game when it starts.
    /// </summary>
    public static DateTime GameStartTime = utils.Time.UnixEpoch;
    public static TimeSpan SavedGameTimePlayed = TimeSpan.Zero;

    public static int NarratorPickedUp = 0;
    public Mesh replacementMinimapMesh;
    public GameObject ElevatorButtonIcon, DoorIcon;
    public AudioClip SpawnSound;

    private MapUnit[] mapUnits;

    private bool PlaySoundOnNextSpawn;

	private void GetSpawnPointsInLevel()
	{
		var foundPoints = FindObjectsOfType(typeof(SpawnPointLevel));
		 
		spawnPoints = new SpawnPointLevel[foundPoints.Length];
		
		foreach(var point in foundPoints)
		{
			var spawnPoint = (SpawnPointLevel)point;
			// Points are stored at their own Index, so indices must run from 0 to count-1. A
			// duplicate index overwrites the earlier point and leaves a null slot. An index at or
			// past the count throws.
			spawnPoints[spawnPoint.Index] = spawnPoint;
		}
	}

    private void GetMapUnitsInLevel()
    {
        var foundUnits = from u in FindObjectsOfType(typeof(MapUnit)).Cast<MapUnit>() select u;

        mapUnits = new MapUnit[foundUnits.Count()];

        foreach (var unit in foundUnits)
        {
            // Same indexing rule as the spawn points; InitializeMapUnits and Save skip any slot
            // left null.
            mapUnits[unit.Index] = unit;
        }
    }

    void Start()
    {
        // Removed in OnDestroy, so this manager is no longer asked to save after its level is
        // unloaded.
        WorldState.Instance.PreSave += Save;

        WindowsHacks.Init();

        if(Application.loadedLevelName == "level_training")
        {
            story_storage.SetCurrentChapterName("#level_training_shipmapname");
        }

        CheckNarratorState();
        GetSpawnPointsInLevel();
        GetMapUnitsInLevel();
        InitializeMapUnits();
        SpawnPlayer();

        events_manager.onPlayerSelectingSpawnPoint += PlayerSelectingSpawnPoint;
        events_manager.onPlayerStarting += PlayerStarting;
    }

    void PlayerStarting(GameObject player)
    {
        scr_LoadSaveManager.Save("autosave");
    }

    void InitializeMapUnits()
    {
        // Counts array slots so the log names the missing index.
        int i = 0;
        foreach (var unit in mapUnits)
        {
            if (unit != null)
            {
                int state;
                if (
                    WorldState.Instance.GetIntState(
                        Application.loadedLevelName + "mu" + unit.Index, out state))
                {
                    unit.SetState((MapUnit.discovery)state);
                }
            }

            else
            {
                Debug.Log("MapUnit at index " + i + " is missing.");
            }
            
            i++;
        }

    }

    void PlayerSelectingSpawnPoint(int index)
    {
        spawnIndex = index;
        spawnPosition = spawnPoints[index].spawnHere;
        // Save keys the spawn index by this level name, which is the key SpawnPlayer looks up on
        // the next load.
        targetLevelName = Application.loadedLevelName;
        scr_LoadSaveManager.Save("autosave");
        ActivateCurrentSpawnPointDeactivateOthers();
    }

    void ActivateCurrentSpawnPointDeactivateOthers()
    {
        foreach (SpawnPointLevel point in spawnPoints)
        {
            if (point.Index == spawnIndex)
            {
                point.processActivations(true);
            }
            else
            {
                point.processActivations(false);
            }
        }
    }

    void OnDestroy()
    {
        WorldState.Instance.PreSave -= Save;
        events_manager.onPlayerSelectingSpawnPoint -= PlayerSelectingSpawnPoint;
        events_manager.onPlayerStarting -= PlayerStarting;
    }

    void Save()
    {
        WorldState.Instance.SaveStringState("level", Application.loadedLevelName);
        WorldState.Instance.SaveIntState("spawnpoint" + targetLevelName, spawnIndex);
        foreach (var unit in mapUnits)
        {
            if (unit != null)
            {
                WorldState.Instance.SaveIntState(Application.loadedLevelName + "mu" + unit.Index, (int)unit.blockState);
            }
        }
    }
	
    void CheckNarratorState()
    {
        int narratorState = 0;
        if(WorldState.Instance.GetIntState("NarratorState",out narratorState))
        {
            NarratorPickedUp = narratorState;
        }
        else
        {
            // Seeds the key with 0 when it is absent, so it is present in later saves.
            WorldState.Instance.SaveIntState("NarratorState", 0);
            NarratorPickedUp = narratorState;
        }
    }

    void SpawnPlayer()
    {
        int savedSpawnIndex;
        // With no saved index for this level, spawn point 0 is used.
        if (WorldState.Instance.GetIntState("spawnpoint" + Application.loadedLevelName, out savedSpawnIndex))
        {
            spawnIndex = savedSpawnIndex;
        }
        else
        {
            spawnIndex = 0;
        }
        
        // If no point has the chosen index, no player is created.
        foreach (SpawnPointLevel point in spawnPoints)
        {
            if (point.Index == spawnIndex)
            {
				spawnPosition = point.spawnHere;
                point.playParticles();

                // The spawn sound plays only at points that are neither doors nor carry
                // FirstSpawnPoint_scr.
                PlaySoundOnNextSpawn = (point.IsDoor == false) && (point.GetComponent<FirstSpawnPoint_scr>() == null);
                
                SpawnDelay = point.SpawnDelay;
                events_manager.playerSelectedSpawnPoint(point.Index);

                // Invoke finds CreatePlayer by name after the delay in seconds, so renaming that
                // method silently stops the spawn.
                Invoke("CreatePlayer", SpawnDelay);
                break;
            }
        }
    }

    public int GetSpawnIndex()
    {
        return spawnIndex;
    }

	void CreatePlayer()
	{
		Instantiate(PlayerObject, spawnPosition, Quaternion.identity);
        // Activation is applied again once the player exists, matching the point chosen at spawn.
        ActivateCurrentSpawnPointDeactivateOthers();

        if (PlaySoundOnNextSpawn)
        {
            AudioEngine.EmitAudio(spawnPosition, AudioChannel.Effect, 1f, SpawnSound, false);    
        }
	}
}
