/*
 * Moves this object to the world Position, either instantly or by a linear tween lasting Time
 * seconds; both disable overrides do nothing, so leaving the state leaves the object where it is.
 */
using UnityEngine;

public class ActionNodeV2_MoveObject : ActionNodeV2
{
    public Vector3 Position;
    public float Time;

    public override void EnableInstant()
    {
        transform.position = Position;
    }

    public override void DisableInstant()
    {
        ;
    }

    public override void EnableNormal()
    {
        TweenEngine.Tween(TweenType.Move, gameObject, Position, Time, TweenEaseType.Linear, TweenFlags.None, 0f, null, null, null);
    }

    public override void DisableNormal()
    {
        ;
    }
}
