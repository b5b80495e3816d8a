/*
 * Moves TheTarget, or this object if none is set, to a point fixed in Awake, either by a linear
 * tween over MoveTime or instantly.
 */
using UnityEngine;

public class ActionNodeV2_TweenObject : ActionNodeV2
{
    public GameObject TheTarget;
    public Vector3 MoveBy;
    public float MoveTime;
    Vector3 targetPosition;

    public override void EnableNormal()
    {
        StartTween(targetPosition, MoveTime);
    }

    public override void EnableInstant()
    {
        MoveObject(targetPosition);
    }

    void Awake()
    {
        // The point is this node's Awake position plus MoveBy, even when TheTarget is another
        // object; a node at (0,0,0) with MoveBy (0,3,0) sends the target to (0,3,0).
        targetPosition = transform.position + MoveBy;
    }

    void StartTween(Vector3 pos, float time)
    {
        var tar = TheTarget ? TheTarget : gameObject;
        TweenEngine.Tween(TweenType.Move, tar, pos, time, TweenEaseType.Linear, TweenFlags.None, 0f, null, null, null);
    }

    void MoveObject(Vector3 pos)
    {
        var tar = TheTarget ? TheTarget : gameObject;
        tar.transform.position = pos;
    }
}
