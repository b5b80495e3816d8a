/*
 * Stops a set of particle systems when the node's chosen event arrives. StopOn onActivation reacts
 * only to enable, onDeactivation only to disable, and any other value to both; break is ignored.
 * Normal events wait StopDelay seconds through Invoke, while instant events stop at once and only
 * when InstantActivationEnabled is set.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/Stop Particles")]
public class Node_StopParticles_scr : ObjectActionNode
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
        // Invoke finds StopParticles by its name, so that method name has to stay as it is.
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
        StopParticles();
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
        StopParticles();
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
            // Stop(true) also stops the child systems.
            p.Stop(true);
        }
    }

}
