using UnityEngine;

/// <summary>
/// This node tweens an object around, starting from its current position,
/// going by a certain ammount, and taking a certain time to complete.
/// </summary>
public class Node_TweenObject_scr : ObjectActionNode
{
    public GameObject TheTarget; //We can specify a target, or default to the gameObject it is set to.
    public Vector3 MoveBy; //so, for example a movement by 1, 0, 0 will move 1 unit to the right.
    public float MoveTime; //this is number of seconds for tween to complete.
    public NodeListenerTypes ActivateOn; //this tells when to enable this node's EnableNode and DisableNode casts

    public float Delay;

    private Vector3 targetPosition;

    public override void EnableNode()
    {
        //This is an onEnabledEvent being cast to the node.
        if (ActivateOn != NodeListenerTypes.onDeactivation)
        {
             Debug.Log("Tween Enable " + gameObject + " pos " +  gameObject.transform.position + " moveby " + MoveBy);
            // Invoked by method name after Delay seconds. Both directions head for the same
            // targetPosition.
            Invoke("StartTween", Delay);
        }
    }

    public override void DisableNode()
    {
        //This is an onDisabledEvent being cast to the node.
        if (ActivateOn != NodeListenerTypes.onActivation)
        {
             Debug.Log("Tween Disable " + gameObject + " pos " + gameObject.transform.position + " moveby " + MoveBy);
            Invoke("StartTween", Delay);
        }
    }
    
    public override void BreakNode()
    {
        //This is an onBrokenEvent being cast to the node.
        
    }

    public override void EnableInstant()
    {
        
        if (ActivateOn != NodeListenerTypes.onDeactivation)
        {
            Debug.Log("Tween Instant Enable " + gameObject + " pos " +  gameObject.transform.position + "moveby: " + MoveBy);
            // The instant paths teleport without Delay or MoveTime.
            MoveObject(targetPosition);
        }
    }

    public override void DisableInstant()
    {
        if (ActivateOn != NodeListenerTypes.onActivation)
        {
            Debug.Log("Tween Instant Disable " + gameObject + " pos " + gameObject.transform.position + "moveby: " + MoveBy);
            MoveObject(targetPosition);
        }
    }

    public override void Awaking()
    {
        // Computed once from this object's world position, even when TheTarget is set. Every tween
        // and teleport then goes to this same point, so repeated switches do not keep adding
        // MoveBy. Example: at (2,0,0), MoveBy (1,0,0) gives a target of (3,0,0).
        targetPosition = transform.position + MoveBy;
        
    }

    public override void Starting()
    {

    }


    private void StartTween()
    {
        // An unassigned or destroyed TheTarget falls back to this object.
        GameObject tweenobj = (TheTarget) ? TheTarget : gameObject;
        TweenEngine.Tween(TweenType.Move, tweenobj, targetPosition, MoveTime, TweenEaseType.Linear, TweenFlags.None);
    }

    private void MoveObject(Vector3 pos)
    {
        //Object Teleported. OMG.
        GameObject tweenobj = (TheTarget) ? TheTarget : gameObject;
        tweenobj.transform.position = pos;
    }
}
