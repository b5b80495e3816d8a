/*
 * Shows a map hint after a delay once an objective is unlocked, and removes it when the player
 * opens the map. The timer runs only while no hint is on screen. The delay comes from
 * MapHintTimes, indexed by how many hints have been given and held at the last entry. The timer,
 * the started flag and the hint count are written to the world state on every frame the timer
 * runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class IntrusiveHints : MonoBehaviour 
{
  public GameObject MapHintPrefab;
  public List<float> MapHintTimes; 

  float timeSinceMapHint;
  bool startMapHintTimer;
  
  int mapHintsGiven;
  GameObject mapHint;
  bool showHints;

  /// <summary>
  /// Missing values default to zero or false.
  /// </summary>
  void Load ()
  {
    float timeSince;
    if (WorldState.Instance.GetFloatState(utils.Id(gameObject, "IntrusiveHints", "timeSinceMapHint"), out timeSince))
    {
      timeSinceMapHint = timeSince;
    }
    else
    {
      timeSinceMapHint = 0;
    }

    bool startTimer;
    if (WorldState.Instance.GetBoolState(utils.Id(gameObject, "IntrusiveHints", "startMapHintTimer"), out startTimer))
    {
      startMapHintTimer = startTimer;
    }
    else
    {
      startMapHintTimer = false;
    }

    int hints;
    if (WorldState.Instance.GetIntState(utils.Id(gameObject, "IntrusiveHints", "mapHintsGiven"), out hints))
    {
      mapHintsGiven = hints;
    }
    else
    {
      mapHintsGiven = 0;
    }
  }

  void Save ()
  {
    WorldState.Instance.SaveBoolState(utils.Id(gameObject, "IntrusiveHints", "startMapHintTimer"), startMapHintTimer);
    WorldState.Instance.SaveFloatState(utils.Id(gameObject, "IntrusiveHints", "timeSinceMapHint"), timeSinceMapHint);
    WorldState.Instance.SaveIntState(utils.Id(gameObject, "IntrusiveHints", "mapHintsGiven"), mapHintsGiven);

    // showHints is read from the Hints preference (default true) only here and in HintsChanged, so
    // it stays false until the first Save.
    showHints = IWPrefs.GetBool("Hints", true);
  }

  void Start ()
  {
    events_manager.onUnlockingObjective += UnlockingObjective;
    events_manager.onPlayerPressingMap += PlayerPressingMap;
    events_manager.HintsChanged += HintsChanged;
  }

  void OnDestroy()
  {
    events_manager.onUnlockingObjective -= UnlockingObjective;
    events_manager.onPlayerPressingMap -= PlayerPressingMap;
    events_manager.HintsChanged -= HintsChanged;
  }

  void Update () 
  {
    if(mapHint == null && startMapHintTimer) 
    {
      timeSinceMapHint += Time.deltaTime;

      // Example with MapHintTimes {30, 60}: the first hint appears after 30 s. Opening the map
      // resets the timer. After the next unlock, the hint appears after 60 s, and so does every
      // later hint.
      if(timeSinceMapHint > MapHintTimes[mapHintsGiven] && showHints)
      {
        mapHint = Instantiate(MapHintPrefab, transform.position, Quaternion.identity) as GameObject;
        mapHint.transform.parent = transform;
        // The count is clamped so the index never passes the last entry of MapHintTimes.
        mapHintsGiven = Mathf.Clamp(mapHintsGiven+1, 0, MapHintTimes.Count-1);
      }
      Save();
    }
  }

  void RemoveMapHint()
  {
    if (mapHint != null)
    {
      Destroy(mapHint);
      mapHint = null;
    }
  }

  void HintsChanged(bool enabled)
  {
    // Toggling hints removes any shown hint but leaves the timer running.
    showHints = enabled;

    RemoveMapHint();
  }

  void PlayerPressingMap()
  {
    RemoveMapHint();
    // Opening the map resets the timer and stops it until the next objective unlock.
    timeSinceMapHint = 0;
    startMapHintTimer = false;
  }

  void UnlockingObjective(int name)
  {
    startMapHintTimer = true;
  }
}
