/*
 * Activates every listed object each time the player-start event fires, but only while this
 * component is enabled.
 */
using UnityEngine;

public class EnableOnPlayerSpawn : MonoBehaviour 
{
  public GameObject[] objects;

  private void OnEnable()
  {
    events_manager.onPlayerStarting += EventsManagerOnOnPlayerStarting;
  }

  private void EventsManagerOnOnPlayerStarting(GameObject thisplayer)
  {
    // Nothing here deactivates the objects again.
    foreach (var obj in objects)
    {
      obj.SetActive(true);
    }
  }

  private void OnDisable()
  {
    events_manager.onPlayerStarting -= EventsManagerOnOnPlayerStarting;
  }
}
