/*
 * Follows delayed object actions through events and turns their progress into one of five hacking
 * cursors plus a progress text. The start, update and display events store the message and pick a
 * cursor from curValue/maxValue, and the finish event clears the cursor. Callers poll
 * UpdateCursorFromHacking for the cursor and GetHackingText for the localized message with
 * animated dots.
 */
using UnityEngine;

public class HackingCursorHandler : MonoBehaviour 
{
  /// <summary>
  /// -1 means no hacking cursor is wanted.
  /// </summary>
  private int wantedCursor = -1;
  private string hackingText = string.Empty;
  private float lastDotUpdate;
  private int dotCount = 3;
  public float SecondsPerDotChange = 0.5f;

  /// <summary>
  /// Leaves cursor untouched and returns false when no action is in progress.
  /// </summary>
  public bool UpdateCursorFromHacking(ref MouseCursors cursor)
  {
    if (wantedCursor == -1)
    {
      return false;
    }
    cursor = (MouseCursors)wantedCursor;
    return true;
  }

  public string GetHackingText()
  {
    // The dots cycle through 1, 2 and 3: a dotCount of 3 gives one dot, 4 gives two and 5 gives
    // three. Each call may advance the count, at most once per SecondsPerDotChange.
    var text = string.Format("{0}{1}", localization.GetPhrase(hackingText), new string('.', (dotCount % 3) + 1));
    if(lastDotUpdate + SecondsPerDotChange < Time.time)
    {
      lastDotUpdate = Time.time;
      dotCount++;
    }
    return text;
  }

  void Start()
  {
    events_manager.OnDelayedObjectActionStarted += UpdateCursor;
    events_manager.OnDelayedObjectActionFinished += OnEndHacking;
    events_manager.OnDelayedObjectActionUpdated += UpdateCursor;
    events_manager.OnDelayedObjectActionDisplay += UpdateCursor;
  }

  void OnDestroy()
  {
    events_manager.OnDelayedObjectActionStarted -= UpdateCursor;
    events_manager.OnDelayedObjectActionFinished -= OnEndHacking;
    events_manager.OnDelayedObjectActionUpdated -= UpdateCursor;
    events_manager.OnDelayedObjectActionDisplay -= UpdateCursor;
  }

  void OnEndHacking(GameObject obj, string message, float curValue, float maxValue) 
  {
    hackingText = message;
    wantedCursor = -1;
  }

  void UpdateCursor(GameObject obj, string message, float curValue, float maxValue) 
  {    
    hackingText = message;
    wantedCursor = (int)HackingCursorFromPercentComplete(curValue/maxValue);
  }

  /// <summary>
  /// Uses 20% bands: progress 0.5 gives Hacking3, and anything above 0.8, including values over 1,
  /// gives Hacking5.
  /// </summary>
  MouseCursors HackingCursorFromPercentComplete(float percent)
  {
    if(percent <= 0.2f)
    {
      return MouseCursors.Hacking1;
    }
    else if(percent <= 0.4f)
    {
      return MouseCursors.Hacking2;
    }
    else if(percent <= 0.6f)
    {
      return MouseCursors.Hacking3;
    }
    else if(percent <= 0.8f)
    {
      return MouseCursors.Hacking4;
    }
    else
    {
      return MouseCursors.Hacking5;
    }
  }


}
