/*
 * Moves ObjectToMove, or this object if none is set, to TargetPosition's position as read at
 * enable time, either by a linear tween over MoveTime or instantly.
 */
using UnityEngine;

public class ActionNodeV2_TweenToTransform : ActionNodeV2
{
    public Transform TargetPosition;
    public GameObject ObjectToMove;
    public float MoveTime;

    public override void EnableNormal()
    {
        StartTween(TargetPosition.position, MoveTime);
    }

    public override void EnableInstant()
    {
        MoveObject(TargetPosition.position);
    }

    void StartTween(Vector3 pos, float time)
    {
        // A null or destroyed ObjectToMove tests false under Unity's object check, so this object
        // moves instead.
        var tar = ObjectToMove ? ObjectToMove : gameObject;
        TweenEngine.Tween(TweenType.Move, tar, pos, time, TweenEaseType.Linear, TweenFlags.None, 0f, null, null, null);
    }

    void MoveObject(Vector3 pos)
    {
        var tar = ObjectToMove ? ObjectToMove : gameObject;
        tar.transform.position = pos;
    }
}
