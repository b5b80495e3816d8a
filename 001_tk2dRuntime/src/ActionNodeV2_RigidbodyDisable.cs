/*
 * Turns this object's rigidbody off through utils_physics on either kind of enable.
 */
using UnityEngine;

public class ActionNodeV2_RigidbodyDisable : ActionNodeV2
{
    public override void EnableInstant()
    {
        utils_physics.EnableRigidBody(rigidbody, false);
    }

    public override void EnableNormal()
    {
        utils_physics.EnableRigidBody(rigidbody, false); 
    }
}
