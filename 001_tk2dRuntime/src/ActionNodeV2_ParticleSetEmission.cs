/*
 * Sets the emission rate of its particle systems through utils_particles on either kind of enable.
 */
using UnityEngine;

public class ActionNodeV2_ParticleSetEmission : ActionNodeV2
{
    public ParticleSystem[] parties;
    public float EmissionRate;

    public override void EnableInstant()
    {
        CheckParties();
        if (parties != null)
        {
            utils_particles.SetEmission(parties, EmissionRate);
        }
    }

    public override void EnableNormal()
    {
        CheckParties();
        if (parties != null)
        {
            utils_particles.SetEmission(parties, EmissionRate);
        }
    }

    void CheckParties()
    {
        // An empty inspector list falls back to every ParticleSystem on this object and its
        // children, and the result is stored in the field for later calls.
        if (parties.Length == 0)
        {
            parties = GetComponentsInChildren<ParticleSystem>();
        }
    }
}
