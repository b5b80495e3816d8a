using UnityEngine;

public class Node_TweenObjectAbsolute_scr : ObjectActionNode
{
    public GameObject TheTarget; //We can specify a target, or default to the gameObject it is set to.
    public Vector3 targetPosition;
    public float MoveTime; //this is number of seconds for tween to complete.
    public NodeListenerTypes ActivateOn; //this tells when to enable this node's EnableNode and DisableNode casts
    public bool DoNotInstantMove;

    public override void EnableNode()
    {
        //This is an onEnabledEvent being cast to the node.
        if (ActivateOn != NodeListenerTypes.onDeactivation)
        {
            // No delay here. The tween starts as soon as the switch arrives.
            StartTween();
        }
    }

    public override void DisableNode()
    {
        //This is an onDisabledEvent being cast to the node.
        if (ActivateOn != NodeListenerTypes.onActivation)
        {
            StartTween();
        }
    }

    public override void BreakNode()
    {
        //This is an onBrokenEvent being cast to the node.
    }
    public override void EnableInstant()
    {
        // Keeps the scene pose when instant switches are applied.
        if (DoNotInstantMove) return;
        if (ActivateOn != NodeListenerTypes.onDeactivation)
        {
            MoveObject(targetPosition);
        }
    }

    public override void DisableInstant()
    {
        if (DoNotInstantMove) return;
        if (ActivateOn != NodeListenerTypes.onActivation)
        {
            MoveObject(targetPosition);
        }
    }

    public override void Awaking()
    {
    }

    public override void Starting()
    {
        // A zero target means "stay where this object starts", so the world origin cannot be used
        // as a target. This object's position is taken even when TheTarget is set.
        if (targetPosition == Vector3.zero)
        {
            targetPosition = transform.position;
        }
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
