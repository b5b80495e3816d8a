/*
 * Works like the receiver trigger node, but only dispatches when ConnectedAction's CurrentState
 * matches TriggerWhenConnectedAction. Either transition first checks that condition. It then runs
 * EnableTargets or DisableTargets through a coroutine: wait firstTargetDelay, call
 * beenCalled(false, false) on each non-null receiver, and wait targetsDelay after each. The
 * instant calls go through the same check, but only when InitializeOnStartup is set. The editor
 * draws lines to the enable targets.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Dark Matter/Nodes/Trigger Receivers")]
public sealed class DMObjectTriggers_conditional : ObjectActionNode {
    /// <summary>
    /// Names the ConnectedAction state that allows triggering.
    /// </summary>
    public enum BooleanCondition { enabled, disabled }

    public bool ShowTargetsInEditor = false;
    public DMObjectReceiver[] EnableTargets;
    public DMObjectReceiver[] DisableTargets;
    public bool InitializeOnStartup = false;
    public float firstTargetDelay = 0;
    public float targetsDelay = 0;
    public DMObjectAction ConnectedAction;
    public BooleanCondition TriggerWhenConnectedAction;
    public float TargetEditorSize = 1f;
    public Color TargetEditorColor = Color.red;

    /// <summary>
    /// Returns true only when the state and the condition agree, for example enabled with enabled.
    /// Any other CurrentState value, or a mismatch, gives false and blocks both directions.
    /// </summary>
    bool CheckConnectedAction()
    {
        bool ok = false;
        if (ConnectedAction.CurrentState == ActionObjectStates.enabled && TriggerWhenConnectedAction == BooleanCondition.enabled)
            ok = true;

        if (ConnectedAction.CurrentState == ActionObjectStates.disabled && TriggerWhenConnectedAction == BooleanCondition.disabled)
            ok = true;

        return ok;
    }

    void doTrigger(bool enabling) 
	{
        // The condition gates disabling as well as enabling, so with condition enabled a
        // DisableNode call does nothing while ConnectedAction is disabled.
        if (!CheckConnectedAction())
            return;

		if (enabling) {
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
    /// Example: theFirst 0.5, thisLong 0.25, two receivers gives calls at about 0.5 and 0.75
    /// seconds.
    /// </summary>
    IEnumerator triggerDelay(DMObjectReceiver[] theList, float theFirst, float thisLong) 
	{
        yield return new WaitForSeconds(theFirst);
		foreach (DMObjectReceiver rec in theList) {
			if (rec != null) {
				rec.beenCalled(false, false);
				}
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
    /// Draws a line to each non-null EnableTargets entry only when ShowTargetsInEditor is true.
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
