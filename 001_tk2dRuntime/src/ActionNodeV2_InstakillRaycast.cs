/*
 * On normal enabling, runs the utils_physics instakill from this transform with KillHeight.
 */
using UnityEngine;

public class ActionNodeV2_InstakillRaycast : ActionNodeV2
{
    public float KillHeight = 4f;

    public override void EnableNormal()
    {
        utils_physics.ProcessInstakill(transform,KillHeight);
    }
}
