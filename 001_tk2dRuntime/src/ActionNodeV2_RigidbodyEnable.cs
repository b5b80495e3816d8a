/*
 * Turns this object's rigidbody on through utils_physics on either kind of enable.
 */
using UnityEngine;

public class ActionNodeV2_RigidbodyEnable : ActionNodeV2
{
    public override void EnableInstant()
    {
        utils_physics.EnableRigidBody(rigidbody, true);
    }

    public override void EnableNormal()
    {
        utils_physics.EnableRigidBody(rigidbody, true);
    }
}
