/*
 * Calls beenCalled(false, false) on DMObjectReceiver targets when this node is enabled or
 * disabled. Enabling uses EnableTargets and disabling uses DisableTargets. Each batch runs in its
 * own coroutine that waits firstTargetDelay, then steps through the list and waits targetsDelay
 * after every entry. The instant variants fire only when InitializeOnStartup is set. Running
 * batches are never stopped, so quick toggles can overlap.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Dark Matter/Nodes/Trigger Receivers")]
public sealed class DMObjectTriggers : ObjectActionNode {
	public bool ShowTargetsInEditor = false;
	public DMObjectReceiver[] EnableTargets;
	public DMObjectReceiver[] DisableTargets;
	public bool InitializeOnStartup = false;
	public float firstTargetDelay = 0;
	public float targetsDelay =0 ;
    public float TargetEditorSize = 1f;
    public Color TargetEditorColor = Color.red;
	
	void doTrigger(bool enabling) 
	{ 
		if (enabling) {
			// An empty list starts no coroutine.
			if (EnableTargets.Length >0) {
				StartCoroutine(triggerDelay(EnableTargets, firstTargetDelay, targetsDelay));
				}
			} else { 
				if (DisableTargets.Length >0) {
					StartCoroutine(triggerDelay(DisableTargets, firstTargetDelay, targetsDelay));
					}
				}
    }
	/// <summary>
	/// Example: theFirst 1, thisLong 0.5, three targets gives calls at about 1, 1.5 and 2 seconds.
	/// </summary>
	IEnumerator triggerDelay(DMObjectReceiver[] theList, float theFirst, float thisLong) 
	{
        yield return new WaitForSeconds(theFirst);
		foreach (DMObjectReceiver rec in theList) {
			if (rec != null) {
				rec.beenCalled(false, false);
				}
            // The wait runs even after a null entry, so a null slot still takes up its place in
            // the schedule.
            yield return new WaitForSeconds(thisLong);
        }
	}
		
	public override void EnableNode()
	{		
		doTrigger(true);
		}
	
	public override void DisableNode()
	{
		doTrigger(false);
		}
		
	public override void Awaking() {
		}
	
	public override void Starting() {
		}
	
	public override void BreakNode() {
		}
	
	public override void DisableInstant() {
		if (InitializeOnStartup) { 
			doTrigger(false);
			}
		}
	
	public override void EnableInstant() {
		if (InitializeOnStartup) {
			doTrigger(true);
			}
		}

    /// <summary>
    /// In the editor, draws a line from this node to each non-null EnableTargets entry.
    /// DisableTargets get no line.
    /// </summary>
    void OnDrawGizmos()
    {
        if (ShowTargetsInEditor == false)
            return;

        foreach (DMObjectReceiver r in EnableTargets)
        {
            if (r == null)
                continue;
            Gizmos.color = TargetEditorColor;
            Gizmos.DrawLine(transform.position, r.transform.position);
        }
    }
} 
