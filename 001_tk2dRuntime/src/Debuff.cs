/*
 * Deals damage over time to one entity. The constructor turns a per-second rate, ticks per second
 * and a duration into a per-tick amount and interval. Update is called with elapsed time; it
 * counts down and deals a tick each time a threshold is passed.
 */
using System;
using UnityEngine;

public class Debuff
{
    private DamageableEntity entity;

    public Debuff(DamageableEntity entity, float dps, float tps, float duration, StatusEffect effect)
    {
        this.entity = entity;

        Effect = effect;
        Duration = duration;
        this.Damage = dps * duration;
        this.RemainingDuration = duration;

        // E.g. dps 10, tps 2, duration 3: each tick is 0.5 s and deals 5, and Damage totals 30.
        tickDuration = 1 / tps;
        damagePerTick = dps * tickDuration;
        nextTick = this.RemainingDuration;
    }

    public float Damage { get; private set; }

    public float Duration { get; private set; }

    public StatusEffect Effect { get; private set; }

    public float RemainingDuration { get; private set; }


    /// <summary>
    /// Update the Debuff by the given delta time.
    /// </summary>
    /// <param name="deltaTime">Time since last update.</param>
    public void Update(float deltaTime)
    {
        this.RemainingDuration -= deltaTime;

        if ((this.RemainingDuration > 0) && (this.RemainingDuration <= nextTick))
        {

            // Apply damage per tick
            DamageType type = DamageType.Normal;
            // Burning is checked first, then Dissolving, then Frozen, so with several flags set
            // the earliest wins.
            if ((Effect & StatusEffect.Burning) == StatusEffect.Burning)
            {
                type = DamageType.Fire;
            }
            else if ((Effect & StatusEffect.Dissolving) == StatusEffect.Dissolving)
            {
                type = DamageType.Acid;
            }
            else if ((Effect & StatusEffect.Frozen) == StatusEffect.Frozen)
            {
                type = DamageType.Ice;
            }
            entity.TakeDamage(damagePerTick, false, type, WeaponType.None, true);

            // The next threshold counts from the current remaining time, so one large deltaTime
            // still deals only one tick.
            nextTick = this.RemainingDuration - tickDuration;
        }
    }

    #region Damage Per Tick Members

    private float damagePerTick;

    private float tickDuration;

    private float nextTick;

    #endregion
}

