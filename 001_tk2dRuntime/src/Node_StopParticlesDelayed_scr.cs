/*
 * Stops a set of particle systems when the node's chosen event arrives. StopOn onActivation stops
 * only on enable, onDeactivation only on disable, and any other value on both; the break event
 * does nothing. Normal events wait StopDelay seconds, while instant events wait a fixed 0.2
 * seconds and run only when InstantActivationEnabled is set.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/Stop Particles")]
public class Node_StopParticlesDelayed_scr : ObjectActionNode
{
    public bool PrintDebug;

    public ParticleSystem[] particles;
    public float StopDelay; //Stop delay.
    public NodeListenerTypes StopOn;
    public bool InstantActivationEnabled;


    public override void EnableNode()
    {
        if (StopOn == NodeListenerTypes.onDeactivation)
        {
            return;
        }
        Invoke("StopParticles", StopDelay);
    }

    public override void DisableNode()
    {
        if (StopOn == NodeListenerTypes.onActivation)
        {
            return;
        }
        Invoke("StopParticles", StopDelay);
    }
    public override void BreakNode()
    {
        
    }

    public override void EnableInstant()
    {
        if (PrintDebug)
        {
            Debug.Log("Stopping particles");
        }
        if (!InstantActivationEnabled)
        {
            return;
        }
        if (StopOn == NodeListenerTypes.onDeactivation)
        {
            //can this ever happen!?
            return;
        }
        Invoke("StopParticles", 0.2f);
    }

    public override void DisableInstant()
    {
        if (PrintDebug)
        {
            Debug.Log("Stopping particles");
        }
        if (!InstantActivationEnabled)
        {
            return;
        }
        if (StopOn == NodeListenerTypes.onActivation)
        {
            return;
        }
        Invoke("StopParticles", 0.2f);
    }

    public override void Awaking()
    {
    }

    public override void Starting()
    {
    }


    void StopParticles()
    {
        foreach (ParticleSystem p in particles)
        {
            // Entries that are unassigned or destroyed are logged and skipped, so one missing
            // system does not keep the rest from stopping.
            if (!p)
            {
                Debug.Log("missing particle system");
                continue;
                
            }
            // Stop(true) also stops the child systems.
            p.Stop(true);
        }
    }

}
