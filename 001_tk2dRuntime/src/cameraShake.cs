/*
 * Shakes the camera through events_manager on both enable and disable, using ShakeMultiplier and
 * ShakeDuration.
 */
using UnityEngine;

/// <summary>
/// This node can shake the player's camera when it is switched.
/// </summary>
[AddComponentMenu("Dark Matter/Nodes/Camera Shake")]
public sealed class cameraShake : ObjectActionNode
{
    public bool ShakeOnHit;
    public float ShakeMultiplier = 1.0f;
    public float ShakeDuration = 1.0f;

    public override void EnableNode()
    {
        // With ShakeOnHit off the node does nothing at all, because DisableNode goes through this
        // same check.
        if (ShakeOnHit)
        {
            events_manager.shakeCamera(ShakeMultiplier, ShakeDuration);
        }
    }

    public override void DisableNode()
    {
        EnableNode();
    }

    public override void Awaking()
    {
        
    }

    public override void Starting()
    {
        
    }


    public override void BreakNode()
    {
        //Do nothing here...
    }
    public override void DisableInstant()
    {
        
    }
    public override void EnableInstant()
    {
        
    }
}
