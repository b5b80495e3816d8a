/*
 * Moves the object between EnabledPosition and DisabledPosition. Enable and disable go through
 * SetTransform, each with its own time, while instant calls set the local position directly.
 */
using UnityEngine;

/// <summary>
/// A node which sets a gameobject's transform.
/// </summary>
public sealed class Node_SetTransform_scr : ObjectActionNode
{
    public Vector3 EnabledPosition;
    public Vector3 DisabledPosition;
    public float EnablePositionTime;
    public float DisablePositionTime;

    
    public override void EnableNode()
    {
        SetTransform(EnabledPosition, EnablePositionTime);
    }

    
    public override void DisableNode()
    {
        SetTransform(DisabledPosition, DisablePositionTime);
    }

    public override void Awaking()
    {
        
    }

    
    public override void Starting()
    {
    }

    public override void BreakNode()
    {
        
    }

    public override void DisableInstant()
    {
        transform.localPosition = DisabledPosition;
    }
    public override void EnableInstant()
    {
        transform.localPosition = EnabledPosition;
    }

    public void SetTransform(Vector3 position, float duration)
    {
        // A duration of zero snaps the local position at once. Any other duration starts a
        // cosine-eased move tween toward the position over that many seconds.
        if (duration == 0)
        {
            transform.localPosition = position;
            return;
        }
        TweenEngine.Tween(TweenType.Move, gameObject, position, duration, TweenEaseType.Cosine, TweenFlags.None);
    }
}
