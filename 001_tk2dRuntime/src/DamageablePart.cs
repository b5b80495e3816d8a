/*
 * Turns a hit of a given damage type into direct damage and, unless immune, a damage-over-time
 * debuff, both sent to the owning DamageableEntity. That entity sets entity when it sums part
 * health. Awake builds Resistances from EntityType defaults or from ResistanceSettings. Start
 * registers the part with events_manager, and the entity deregisters it on death. The shorter
 * TakeDamage overloads look up the debuff duration for the type and call the full one.
 */
using UnityEngine;

public class DamageablePart : MonoBehaviour
{
    public float Health = 0f;
    public DarkMatterEnums.EntityTypes EntityType;
    public RadiositySettings BounceLight;
    public Resistances Resistances { get; set; }
	/// <summary>
	/// Set by DamageableEntity when it sums part health; every hit is forwarded to it.
	/// </summary>
	public DamageableEntity entity { get; set; }
    public bool isPlayer = false;
	
    /// <summary>
    /// Scales the final damage of every hit on this part, after the type resistances.
    /// </summary>
    public float DamageMultiplier = 1.0f;

    public bool UseDefaultResistances = true;

    public ResistanceSettings ResistanceSettings = new ResistanceSettings();
    public DebuffSettings DebuffSettings = new DebuffSettings();
    

    private void Awake()
    {

        if (this.UseDefaultResistances == true)
        {
            this.Resistances = new Resistances(this.EntityType);
        }
        else
        {
            this.Resistances = new Resistances(
                this.ResistanceSettings.StandardDirectResistance,
                this.ResistanceSettings.StandardDoTResistance,
                this.ResistanceSettings.FireDirectResistance,
                this.ResistanceSettings.FireDotResistance,
                this.ResistanceSettings.AcidDirectResistance,
                this.ResistanceSettings.AcidDotResistance,
                this.ResistanceSettings.EnergyDirectResistance,
                this.ResistanceSettings.EnergyDotResistance,
                this.ResistanceSettings.IceDirectResistance,
                this.ResistanceSettings.IceDoTResistance,
                this.ResistanceSettings.ExplosiveOnly);
        }
    }


	// Use this for initialization
	private void Start()
	{
		events_manager.DamageablepartRegistration(this, true);
	}

	public void Deregister()
	{
		events_manager.DamageablepartRegistration(this, false);
	}

    /// <summary>
    /// God mode exempts a player part, and ExplosiveOnly parts ignore non-explosive hits. Example,
    /// Fire 100 with FireDirectResistance 1 and DirectPercentageFire 0.1: 10 direct damage. The
    /// debuff starts from 100 × FireDotResistance, and AddDebuff applies the DPS and bonus
    /// percentages over duration. A type's Duration setting above 0 only enables the debuff; its
    /// length is the duration argument.
    /// </summary>
    public virtual void TakeDamage(float damage, bool explosive, DamageType effect, WeaponType weapon, float duration, bool CausesRecoil, bool isDebuff = false)
	{
		if (isPlayer && Cheats.GodMode) { return; }
		
        if (this.Resistances.ExplosiveOnly && !explosive) { return; }

		float finalDamage = 0;
		switch (effect)
        {
            // Door damage skips the type resistances; the multiplier and overall resistance below
            // still apply.
            case DamageType.Door :
				finalDamage = damage; 
                break;
			
			case DamageType.Normal:
				finalDamage = damage * this.Resistances.StandardDirectResistance * this.DebuffSettings.DirectPercentageStandard;
                if (!this.DebuffSettings.Immunity)
                {
                    if (this.DebuffSettings.DurationStandard > 0)
                    {
                        entity.AddDebuff(damage * this.Resistances.StandardDoTResistance, this.DebuffSettings.DPSPercentageStandard, this.DebuffSettings.BonusPercentageStandard, this.DebuffSettings.TicksPerSecondsStandard, duration, StatusEffect.Bleeding);
                    }
                }

                break;
			
			case DamageType.Fire:
				finalDamage = damage * this.Resistances.FireDirectResistance * this.DebuffSettings.DirectPercentageFire;
                if (!this.DebuffSettings.Immunity && !this.DebuffSettings.FireImmunity)
                {
                    if (this.DebuffSettings.DurationFire > 0)
                    {
                        entity.AddDebuff(damage * this.Resistances.FireDoTResistance, this.DebuffSettings.DPSPercentageFire, this.DebuffSettings.BonusPercentageFire, this.DebuffSettings.TicksPerSecondFire, duration, StatusEffect.Burning);
                    }
                }

                break;

            case DamageType.Acid:
				finalDamage = damage * this.Resistances.AcidDirectResistance * this.DebuffSettings.DirectPercentageAcid;
                if (!this.DebuffSettings.Immunity && !this.DebuffSettings.AcidImmunity)
                {
                    if (this.DebuffSettings.DurationAcid > 0)
                    {
                        entity.AddDebuff(damage * this.Resistances.AcidDoTResistance, this.DebuffSettings.DPSPercentageAcid, this.DebuffSettings.BonusPercentageAcid, this.DebuffSettings.TicksPerSecondsAcid, duration, StatusEffect.Dissolving);
                    }
                }

                break;
            case DamageType.Ice:
                finalDamage = damage * this.Resistances.IceDirectResistance * this.DebuffSettings.DirectPercentageIce;
                if (!this.DebuffSettings.Immunity && !this.DebuffSettings.IceImmunity)
                {
                    if (this.DebuffSettings.DurationIce > 0)
                    {
                        entity.AddDebuff(damage * this.Resistances.IceDoTResistance, this.DebuffSettings.DPSPercentageIce, this.DebuffSettings.BonusPercentageIce, this.DebuffSettings.TicksPerSecondsIce, duration, StatusEffect.Slowed);
                    }
                }

                break;
            case DamageType.Energy:
				finalDamage = damage * this.Resistances.EnergyDirectResistance * this.DebuffSettings.DirectPercentageEnergy;
                // Energy, like Normal, has no type-specific immunity flag; only Immunity blocks
                // its debuff.
                if (!this.DebuffSettings.Immunity)
                {
                    if (this.DebuffSettings.DurationEnergy > 0)
                    {
                        entity.AddDebuff(damage * this.Resistances.EnergyDoTResistance, this.DebuffSettings.DPSPercentageEnergy, this.DebuffSettings.BonusPercentageEnergy, this.DebuffSettings.TicksPerSecondsEnergy, duration, StatusEffect.Irradiated);
                    }
                }

                break;
			
			// Breathing and Heat scale by a resistance only and never add a debuff; any unlisted
			// type leaves finalDamage at 0 but the call below still reaches the entity.
			case DamageType.Breathing:
				finalDamage = damage * this.Resistances.BreathingResistance;
                break;
			
			case DamageType.Heat:
				finalDamage = damage * this.Resistances.HeatResistance;
                break;
		}

        // Recoil picks TakeDamage, which reports true to ReceivedDamage; otherwise
        // TakeNoHurtDamage reports false.
        if (CausesRecoil)
        {
            entity.TakeDamage(finalDamage * DamageMultiplier * this.Resistances.OverallResistance, explosive, effect, weapon, isDebuff);
        }
        else
        {
            entity.TakeNoHurtDamage(finalDamage * DamageMultiplier *  this.Resistances.OverallResistance, explosive, effect, weapon, isDebuff);
        }

	}

    public void TakeDamage(float damage, bool explosive, DamageType effect)
    {
		TakeDamage(damage, explosive, effect, WeaponType.None);
    }

    /// <summary>
    /// Uses the type's configured debuff length as duration and always causes recoil; Door,
    /// Breathing, Heat and any other type get 0.
    /// </summary>
    public void TakeDamage(float damage, bool explosive, DamageType effect, WeaponType weapon)
    {
        float debuffTime = 0f;
        switch (effect)
        {
            case DamageType.Normal:
                debuffTime = DebuffSettings.DurationStandard;
                break;
            case DamageType.Acid:
                debuffTime = DebuffSettings.DurationAcid;
                break;
            case DamageType.Energy:
                debuffTime = DebuffSettings.DurationEnergy;
                break;
            case DamageType.Ice:
                debuffTime = DebuffSettings.DurationIce;
                break;
            case DamageType.Fire:
                debuffTime = DebuffSettings.DurationFire;
                break;
        }

		TakeDamage(damage, explosive, effect, weapon, debuffTime, true);
    }

    /// <summary>
    /// Same duration lookup as the overload above, with recoil left to the caller.
    /// </summary>
    public void TakeDamage(float damage, bool explosive, DamageType effect, WeaponType weapon, bool CausesRecoil)
    {
        float debuffTime = 0f;
        switch (effect)
        {
            case DamageType.Normal:
                debuffTime = DebuffSettings.DurationStandard;
                break;
            case DamageType.Acid:
                debuffTime = DebuffSettings.DurationAcid;
                break;
            case DamageType.Energy:
                debuffTime = DebuffSettings.DurationEnergy;
                break;
            case DamageType.Ice:
                debuffTime = DebuffSettings.DurationIce;
                break;
            case DamageType.Fire:
                debuffTime = DebuffSettings.DurationFire;
                break;
        }

        TakeDamage(damage, explosive, effect, weapon, debuffTime, CausesRecoil);
    }
}
