/*
 * Plain value type of counters and flags; a new instance starts with every count zero and every
 * flag false.
 */
using UnityEngine;

internal struct ModulesProcessed
{
    public int DirectImpactReductionCount;
    public int DamageOverTimeReductionCount;
    public int HealthRegenerationCount;

    public bool DirectImpactReduction;
    public bool DamageOverTimeReduction;
    public bool HealthRegeneration;
}
