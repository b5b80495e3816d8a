/*
 * Shows partial collect progress while the mouse rests on this object and its delayed receiver is
 * neither hacked nor hacking, by raising the display event every frame. When the cursor leaves, it
 * raises the finished event once.
 */
using UnityEngine;

public class HackingToolTipRelay_scr : MonoBehaviour 
{
  DMObjectDelayedReceiver rec;
  bool WasOn;

  void Awake()
  {
    rec = GetComponent<DMObjectDelayedReceiver>();
  }

  void Update()
  {
    if(rec.ReturnHacked()) return;
    if(Mouse.ObjectUnderCursor == null)
    {
      CheckBye();
      return;
    }

    if(rec.KeepHacking == KeepHackingMethod.NoMouseMotion)
    {
      return;
    }

    if(rec.ReturnIsHacking())
    {
      return;
    }

    if(Mouse.ObjectUnderCursor.transform == transform)
    {
      // Only Collect-type receivers with some progress are shown.
      if(rec.ReturnCurrentValue() > 0 && rec.HackType == HackingFunction.Collect)
      {
        events_manager.FireDelayedObjectActionDisplay(gameObject, rec.NotProcessingMessage, rec.ReturnCurrentValue(), rec.MaxValue);
        WasOn = true;
      }
    } else CheckBye();
  }

  void CheckBye()
  {
    // WasOn limits the finished event to one per shown period.
    if(WasOn)
    {
      events_manager.FireDelayedObjectActionFinished(gameObject, string.Empty, 0, 0);
      WasOn = false;
    }
  }
}
