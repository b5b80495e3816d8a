/*
 * Snaps this object to OnPosition in local space when enabled, and back to OffPosition after
 * SwitchBackTime seconds if that is positive.
 */
using UnityEngine;

public class ActionNodeV2_TransformSetReset : ActionNodeV2
{
    public Vector3 OnPosition;
    public Vector3 OffPosition;
    public float SwitchBackTime;

    public override void EnableNormal()
    {
        transform.localPosition = OnPosition;
        if (SwitchBackTime > 0f)
        {
            // Each enable schedules its own return: two enables one second apart with
            // SwitchBackTime 2 reset the object at 2 and at 3 seconds.
            Invoke("AndBack", SwitchBackTime);
        }
    }

    public override void EnableInstant()
    {
        transform.localPosition = OnPosition;
        if (SwitchBackTime > 0f)
        {
            Invoke("AndBack", SwitchBackTime);
        }
    }

    void AndBack()
    {
        transform.localPosition = OffPosition;
    }
}
