/*
 * Shows a hacking panel with a message and a progress bar while a delayed object action runs. The
 * start event shows the panel with an empty bar, the update and display events stretch the bar,
 * and the finish event hides it. The display event also opens a hidden panel with its own message,
 * so progress can be shown without a start event.
 */
using UnityEngine;

public class HackingToolTip : MonoBehaviour 
{
  public GameObject hackingDisplay;
  public tk2dTextMesh HackingMessage;
  public tk2dSprite HackingBar;

  private void OnEnable()
  {
    // The panel starts hidden each time this component is enabled.
    hackingDisplay.SetActive(false);
    events_manager.OnDelayedObjectActionStarted += HandleEvents_managerOnDelayedObjectActionStarted;
    events_manager.OnDelayedObjectActionUpdated += HandleEvents_managerOnDelayedObjectActionUpdated;
    events_manager.OnDelayedObjectActionFinished += HandleEvents_managerOnDelayedObjectActionFinished;
    events_manager.OnDelayedObjectActionDisplay += events_manager_OnDelayedObjectActionDisplay;
  }

  void events_manager_OnDelayedObjectActionDisplay(GameObject obj, string message, float curValue, float maxValue)
  {
    if(!hackingDisplay.activeSelf)
    {
      HackingMessage.text = message;
      HackingMessage.Commit();
      hackingDisplay.SetActive(true);
    }

    // The bar reaches an x scale of 50 when curValue equals maxValue; for example, a max of 10 and
    // a current value of 4 give 20.
    float scale = 50/maxValue;
    HackingBar.scale = new Vector3(scale * curValue, .4f, 1);
  }

  void HandleEvents_managerOnDelayedObjectActionFinished(GameObject obj, string message, float curValue, float maxValue)
  {
    hackingDisplay.SetActive(false);
  }

  void HandleEvents_managerOnDelayedObjectActionUpdated(GameObject obj, string message, float curValue, float maxValue)
  {
    float scale = 50/maxValue;
    HackingBar.scale = new Vector3(scale * curValue, .4f, 1);
  }

  void HandleEvents_managerOnDelayedObjectActionStarted(GameObject obj, string message, float curValue, float maxValue)
  {
    HackingMessage.text = message;
    HackingMessage.Commit();
    hackingDisplay.SetActive(true);
    // The bar starts at zero width.
    HackingBar.scale = new Vector3(0f, 0.4f, 1);
  }

  private void OnDisable()
  {
    events_manager.OnDelayedObjectActionStarted -= HandleEvents_managerOnDelayedObjectActionStarted;
    events_manager.OnDelayedObjectActionUpdated -= HandleEvents_managerOnDelayedObjectActionUpdated;
    events_manager.OnDelayedObjectActionFinished -= HandleEvents_managerOnDelayedObjectActionFinished;
    events_manager.OnDelayedObjectActionDisplay -= events_manager_OnDelayedObjectActionDisplay;
  }
}
