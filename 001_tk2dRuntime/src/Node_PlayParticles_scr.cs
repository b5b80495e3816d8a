/*
 * Plays a set of particle systems when the node's chosen event arrives. PlayOn picks the event:
 * onActivation plays on enable, onDeactivation on disable, and onBroken only on break. Any other
 * value plays on both enable and disable. Normal events wait StartDelay seconds through Invoke,
 * while instant events play at once and only when InstantActivationEnabled is set.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/Play Particles")]
public class Node_PlayParticles_scr : ObjectActionNode
{
    public bool PrintDebug;

    public ParticleSystem[] particles;
    public float StartDelay; //Start delay.
    public NodeListenerTypes PlayOn;
    public bool InstantActivationEnabled;

    public override void EnableNode()
    {
        if (PlayOn == NodeListenerTypes.onDeactivation || PlayOn == NodeListenerTypes.onBroken)
        {
            //can this ever happen!?
            return;
        }
        // Invoke looks PlayParticles up by its name, so renaming that method stops the delayed
        // play without any compile error.
        Invoke("PlayParticles", StartDelay);
    }

    public override void DisableNode()
    {
        if (PlayOn == NodeListenerTypes.onActivation || PlayOn == NodeListenerTypes.onBroken)
        {
            //Do nothing...
            return;
        }
        Invoke("PlayParticles", StartDelay);
    }
    public override void BreakNode()
    {
        if (PlayOn == NodeListenerTypes.onBroken)
        {
            Invoke("PlayParticles", StartDelay);
        }
    }
    public override void EnableInstant()
    {
        // The log is written before the InstantActivationEnabled check, so it appears even when
        // nothing plays.
        if (PrintDebug)
        {
            Debug.Log("Starting particles");
        }
        if (!InstantActivationEnabled)
        {
            return;
        }
        if (PlayOn == NodeListenerTypes.onDeactivation || PlayOn == NodeListenerTypes.onBroken)
        {
            //can this ever happen!?
            return;
        }
        PlayParticles();
    }
    public override void DisableInstant()
    {
        if (PrintDebug)
        {
            Debug.Log("Starting particles");
        }
        if (!InstantActivationEnabled)
        {
            return;
        }
        if (PlayOn == NodeListenerTypes.onActivation || PlayOn == NodeListenerTypes.onBroken)
        {
            //Do nothing...
            return;
        }
        PlayParticles();
    }

    public override void Awaking()
    {
    }

    public override void Starting()
    {
    }


    void PlayParticles()
    {
        foreach (ParticleSystem p in particles)
        {
            // Play(true) also starts the child particle systems.
            p.Play(true);
        }
    }

}
