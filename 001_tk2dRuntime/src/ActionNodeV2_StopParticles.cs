/*
 * Stops its particle systems through utils_particles on either kind of enable.
 */
using UnityEngine;

public class ActionNodeV2_StopParticles : ActionNodeV2
{
    public ParticleSystem[] parties;

    public override void EnableInstant()
    {
        CheckParties();
        if (parties != null)
        {
            utils_particles.EnableParticles(parties, false);
        }
    }

    public override void EnableNormal()
    {
        CheckParties();
        if (parties != null)
        {
            utils_particles.EnableParticles(parties, false);
        }
    }

    void CheckParties()
    {
        // An empty inspector list falls back to every ParticleSystem on this object and its
        // children.
        if (parties.Length == 0)
        {
            parties = GetComponentsInChildren<ParticleSystem>();
        }
    }
}
