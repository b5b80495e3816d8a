/*
 * Sums the Health of its DamageablePart components into one pool and takes the damage those parts
 * forward. It also runs health regeneration, damage-over-time debuffs, status material animations,
 * fire spreading and death. A hit travels part.TakeDamage → TakeDamage or TakeNoHurtDamage →
 * CheckIfDead, which queues debuff removal, swaps to a death material, raises Died and deregisters
 * the parts. AddDebuff and StopDebuffs only queue into debuffsToAdd and debuffsToRemove, and
 * Update applies those queues outside any loop over Debuffs. A static list shared by every
 * instance counts recently ignited non-player entities for an achievement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class DamageableEntity : MonoBehaviour
{
    public delegate void DiedDelegate(StatusEffect effects, bool explosive, DamageType type);
    public delegate void DamageArgs(bool CausesRecoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff);
    public delegate void EmptyArgs();

    /// <summary>
    /// Records one entity and the last time a burning debuff was added to it; AddDebuff prunes
    /// entries older than 20 seconds.
    /// </summary>
    private class AchFireMasterTrackInfo
    {
        public AchFireMasterTrackInfo(DamageableEntity ent)
        {
            this.entity = ent;
            this.UpdateTime();
        }

        public void UpdateTime()
        {
            this.lastOnFireTime = Time.time;
        }


        public DamageableEntity entity { get; private set; }

        public float lastOnFireTime { get; private set; }
    }

    /// <summary>
    /// Raised when a hit takes Health below 1, but only handled at all if something subscribes; it
    /// receives the status flags from the last ProcessEffectMaterials pass.
    /// </summary>
    public event DamageableEntity.DiedDelegate Died;
    public event DamageableEntity.EmptyArgs FinishedSetup;
    /// <summary>
    /// Raised on each hit applied while Health was at least 1; the first argument is true from
    /// TakeDamage and false from TakeNoHurtDamage.
    /// </summary>
    public event DamageableEntity.DamageArgs ReceivedDamage;
    public DamageablePart[] Parts;
	/// <summary>
	/// Awake adds every part's Health onto whatever value is set here; below 1, damage and new
	/// debuffs are ignored.
	/// </summary>
	public float Health = 0f;
	/// <summary>
	/// Overwritten in Awake with the summed health; regeneration clamps Health to it.
	/// </summary>
	public float MaxHealth = 0f;
    public List<Renderer> Exteriors = new List<Renderer>();
	public List<Debuff> Debuffs = new List<Debuff>();
	public ParticleObjects ParticleEffects;
	public EffectMaterials EffectMaterials;
    public SoundEmitterBase Sound;
    public DamageSoundData SoundsIfNoEmitterAttached;
    /// <summary>
    /// Rebuilt each frame by ProcessEffectMaterials, only while material effects are enabled, as
    /// the OR of all active debuff effects, plus Frozen for three or more Slowed debuffs.
    /// </summary>
    public StatusEffect Effects { get; private set; }
    public Renderer Exterior;
    public bool DebugStuff;
    /// <summary>
    /// When false, TakeNoHurtDamage leaves the regeneration timer alone, so regeneration continues
    /// through such hits.
    /// </summary>
    public bool ApplyDelayWhenUsingNoHurtDamage = true;
    /// <summary>
    /// Radius of the sphere, centred one unit above this object, searched each frame for things to
    /// ignite while burning.
    /// </summary>
    public float FireSpreadRadius = 1.5f;

    /// <summary>
    /// Shared by all instances; holds non-player entities that received a burning debuff in the
    /// last 20 seconds.
    /// </summary>
    private static List<DamageableEntity.AchFireMasterTrackInfo> AchFireMasterTrackInfos = new List<AchFireMasterTrackInfo>();

    /// <summary>
    /// Game time at which the next regeneration tick is due; each hit pushes it RegenerationDelay
    /// seconds ahead.
    /// </summary>
    private float nextRegenerationTime;
	public float RegenerationDelay;
	public float RegeneratedUnitsPerSecond;
	public float RegenerationTick;
	/// <summary>
	/// Starts at 0, so the first debuff damage sound waits until game time reaches the cooldown.
	/// </summary>
	private float LastDebuffSoundTime;

    /// <summary>
    /// The animation currently applied to the Exteriors; both material methods stop and reset it
    /// before switching to another.
    /// </summary>
    private MaterialAnimation materialAnimation;
    private MaterialAnimation standardMaterialAnimation;
    private MaterialAnimation burningMaterialAnimation;
    private MaterialAnimation frozenMaterialAnimation;
    private MaterialAnimation slowedMaterialAnimation;
    private MaterialAnimation acidMaterialAnimation;
    private MaterialAnimation electrifiedMaterialAnimation;
    private MaterialAnimation meltingDeathMaterialAnimation;
    private MaterialAnimation burningDeathMaterialAnimation;
    /// <summary>
    /// Layer mask with layers 10 and 15 set; only colliders on these layers are considered for fire
    /// spread.
    /// </summary>
    private int fireLayer;

    /// <summary>
    /// Pending removals and additions, applied in Update so Debuffs is not altered while a foreach
    /// walks it.
    /// </summary>
    private List<Debuff> debuffsToRemove = new List<Debuff>();
    private List<Debuff> debuffsToAdd = new List<Debuff>();

    private void Awake()
    {
        // Exterior has to be in Exteriors before CreateMaterialAnimations hands the list to every
        // animation.
        Exteriors.Add(Exterior);
        // Sets MaxHealth and links each part back to this entity, which part damage depends on.
        SumHealthFromParts();
        CreateMaterialAnimations();
        if (ParticleEffects.ParticleBleeding != null)
        {
            ParticleEffects.ParticleBleeding.GetComponent<ParticleSystem>().Stop(true); // Turn off particles on children.
        }

        if (ParticleEffects.ParticleBurning != null)
        {
            ParticleEffects.ParticleBurning.GetComponent<ParticleSystem>().Stop(true);
        }

        if (ParticleEffects.ParticleDissolving != null)
        {
            ParticleEffects.ParticleDissolving.GetComponent<ParticleSystem>().Stop(true);
        }

        if (ParticleEffects.ParticleFreezing != null)
        {
            ParticleEffects.ParticleFreezing.GetComponent<ParticleSystem>().Stop(true);
        }

        if (ParticleEffects.ParticleIrradiated != null)
        {
            ParticleEffects.ParticleIrradiated.GetComponent<ParticleSystem>().Stop(true);
        }

    }

    private void OnDestroy()
    {
        // Drops this entity from the shared static list so the achievement count stops including a
        // destroyed object.
        DamageableEntity.AchFireMasterTrackInfos.RemoveAll(x => x.entity == this);
    }


    // Use this for initialization
    private void Start ()
	{
        fireLayer = 1 << 15 | 1 << 10;
        // Raised from Start, after Awake has summed health and built the animations.
        if (FinishedSetup != null)
        {
            FinishedSetup();
        }
    }
	
	// Update is called once per frame
	private void Update ()
    {
        // Regeneration runs on a fixed tick. Example: RegenerationTick 0.5,
        // RegeneratedUnitsPerSecond 4, a tick due at 10.0 seen at 10.1: the next is set to 10.1 +
        // 0.5 - 0.1 = 10.5 and Health gains 2, clamped to MaxHealth. Subtracting the overshoot
        // keeps frame lag from stretching the interval.
        if (Time.time >= this.nextRegenerationTime)
        {
            float overshoot = Time.time - this.nextRegenerationTime;
            this.nextRegenerationTime = Time.time + this.RegenerationTick - overshoot;
            this.Health += this.RegeneratedUnitsPerSecond * this.RegenerationTick;
            this.Health = Mathf.Clamp(this.Health, 0f, this.MaxHealth);
        }

        // Debuffs queued by AddDebuff since the last frame join the active list before this
        // frame's processing.
        if (debuffsToAdd.Count > 0)
        {
            foreach (Debuff d in debuffsToAdd)
            {
                Debuffs.Add(d);
            }
            debuffsToAdd.Clear();
        }
		if (Debuffs.Count > 0)
		{
			ProcessDebuffs();
		}

		// Removes the expired debuffs found just above, plus any queued by StopDebuffs, in the
		// same frame.
		CleanUpDebuffs();

        if (EffectMaterials.ApplyMaterialEffects)
		{
			ProcessEffectMaterials();
		}

		if (materialAnimation != null)
		{ 
			// Advances whichever status or death animation was chosen last.
			materialAnimation.Update();
		}


        // fire spread
        if (IsBurning())
        {
            // Runs each frame while any burning debuff is active; every overlapping object except
            // this one gets a SpreadFire attempt, whose debuff-count check limits stacking.
            var results = Physics.OverlapSphere(base.transform.position + Vector3.up, FireSpreadRadius, fireLayer);
            if (results.Length <= 0) { return; }
            foreach (var o in results)
            {
                if (o.gameObject == base.gameObject)
                    continue;
                SpreadFire(o.gameObject);
            }           
            
        }
	}

	/// <summary>
	/// Ticks each debuff that still has time left and queues the rest for CleanUpDebuffs; one that
	/// reaches zero during its own Update is caught next frame.
	/// </summary>
	private void ProcessDebuffs()
	{
		foreach (Debuff debuff in Debuffs)
		{
            if (debuff.RemainingDuration > 0)
            {
                debuff.Update(Time.deltaTime);
            }
			else
			{
				debuffsToRemove.Add(debuff);
			}
		}
	}

	/// <summary>
	/// Only queues removal; the debuffs stay in Debuffs until the next CleanUpDebuffs, which lets
	/// CheckIfDead still read them for the death material.
	/// </summary>
	public void StopDebuffs()
	{
		foreach (Debuff debuff in Debuffs)
		{
			debuffsToRemove.Add(debuff);
		}
	}

    private void CleanUpDebuffs()
    {
		if (debuffsToRemove.Count > 0)
		{
			foreach (Debuff d in debuffsToRemove)
			{
				Debuffs.Remove(d);
			}

			debuffsToRemove.Clear();
		}
    }

    /// <summary>
    /// Skipped below 1 Health so the death animation chosen in CheckIfDead isn't replaced.
    /// </summary>
    private void ProcessEffectMaterials()
    {
		if (Health < 1f)
		{
			return;
		}

        int num_slow_debuffs = 0;
		// There is no severity ranking: the last active debuff in list order decides the
		// animation, e.g. Burning then Dissolving gives the acid look.
		StatusEffect mostSevereDebuff = StatusEffect.None;
		Effects = StatusEffect.None;
		foreach (Debuff debuff in Debuffs)
		{
			if (debuff.RemainingDuration > 0f)
			{
				mostSevereDebuff = debuff.Effect;
				Effects |= debuff.Effect;
			}

            // Counts every Slowed entry still listed, whatever its remaining time.
            if (debuff.Effect == StatusEffect.Slowed)
            {
                num_slow_debuffs++;
            }
        }

        if (DebugStuff)
        {
            Debug.Log(mostSevereDebuff + " on " + transform.name);
        }

		// Bleeding and any effect not in the switch keep the standard animation.
		MaterialAnimation anim = standardMaterialAnimation;
		switch (mostSevereDebuff)
		{
			case StatusEffect.Dissolving: anim = acidMaterialAnimation; break;

			case StatusEffect.Bleeding: anim = standardMaterialAnimation; break;

			case StatusEffect.Burning: anim = burningMaterialAnimation; break;

            case StatusEffect.Irradiated: anim = electrifiedMaterialAnimation; break;

            case StatusEffect.Slowed: anim = slowedMaterialAnimation; break;
		}

        // Three or more Slowed debuffs at once, e.g. three ice hits within their durations,
        // override everything with the frozen look and add the Frozen flag.
        if (num_slow_debuffs > 2)
        {
            anim = frozenMaterialAnimation;
            Effects |= StatusEffect.Frozen;
        }

		// Only a change of choice restarts anything; the same choice each frame leaves the running
		// animation alone. Either side may be null when its material was not assigned.
		if (materialAnimation != anim)
		{
			if (materialAnimation != null)
			{
				materialAnimation.Stop();
				materialAnimation.Reset();
			}

			if (anim != null)
			{
                if (DebugStuff)
                {
                    Debug.Log("Playing " + mostSevereDebuff + " on " + transform.name);
                }
				anim.Play();
			}
		}

		materialAnimation = anim;
    }

    /// <summary>
    /// Sets Health directly, without clamping to MaxHealth or checking for death.
    /// </summary>
    public void SetHealth(float health)
    {
        this.Health = health;
    }

    public void TakeDamage(float damage, bool explosive, DamageType type, bool isDebuff = false)
    {
		TakeDamage(damage, explosive, type, WeaponType.None, isDebuff);
    }

    /// <summary>
    /// The regeneration delay restarts on every call. The sound plays for any positive Health, but
    /// damage, ReceivedDamage and the death check only run while Health is at least 1. Once Health
    /// is below 1, further hits change nothing and cannot raise Died again.
    /// </summary>
    public void TakeDamage(float damage, bool explosive, DamageType type, WeaponType weapon, bool isDebuff = false)
    {
        this.nextRegenerationTime = Time.time + this.RegenerationDelay;

		if (Health > 0)
		{
			EmitDamagedSound(isDebuff);
		}

		if (this.Health >= 1f)
		{
			this.Health -= damage;

			if (this.ReceivedDamage != null)
			{
				this.ReceivedDamage(true, explosive, type, weapon, isDebuff);
			}

			this.CheckIfDead(explosive, type);
		}
    }

    /// <summary>
    /// Same flow as TakeDamage, except the sound plays regardless of Health, the regeneration delay
    /// is optional and ReceivedDamage gets false.
    /// </summary>
    public void TakeNoHurtDamage(float damage, bool explosive, DamageType type, WeaponType weapon, bool isDebuff = false)
    {
        if (ApplyDelayWhenUsingNoHurtDamage)
        {
            this.nextRegenerationTime = Time.time + this.RegenerationDelay;
        }

		EmitDamagedSound(isDebuff);

		if (this.Health >= 1f)
		{
			this.Health -= damage;
			if (this.ReceivedDamage != null)
			{
				this.ReceivedDamage(false, explosive, type, weapon, isDebuff);
			}

			this.CheckIfDead(explosive, type);
		}
    }

    /// <summary>
    /// Ignored below 1 Health. Fire with the default settings: damage 20 (already scaled by the
    /// part's DoT resistance), percentage 1 and bonus 0.5 give total 20 then 30. With duration 10,
    /// d = 3 is handed to the new Debuff, which joins Debuffs on the next Update.
    /// </summary>
    public void AddDebuff(float damage, float percentage, float bonus, float ticks_per_second, float duration, StatusEffect statusEffect)
    {
		if (Health < 1)
		{
			return;
		}
#region balancing
        float total = damage * percentage;
        total = total + (total * bonus);
        float d = total / duration;
#endregion
        // Needs Parts to have an element. Each burning debuff on a non-player refreshes or adds
        // its entry. While five or more entities are listed, every such ignition raises the
        // achievement counter by one.
        if (statusEffect == StatusEffect.Burning && Parts[0] != null && !Parts[0].isPlayer)
        {
            AchFireMasterTrackInfos.RemoveAll(x => x.lastOnFireTime < Time.time - 20);
            var i = AchFireMasterTrackInfos.FindIndex(x => x.entity == this);
            if (i > -1)
                AchFireMasterTrackInfos[i].UpdateTime();
            else
                AchFireMasterTrackInfos.Add(new AchFireMasterTrackInfo(this));

            if (AchFireMasterTrackInfos.Count >= 5)
                achievement_processor.Firemaster.IncrementCount(1);
        }
        Debuff item = new Debuff(this, d, ticks_per_second, duration, statusEffect);
        this.debuffsToAdd.Add(item);
    }

    public bool IsBurning()
    {
        foreach (Debuff debuff in Debuffs)
        {
            if (debuff.Effect == StatusEffect.Burning)
            {
                return true;
            }
        }

        return false;
    }
    
    public bool HasNoDebuffs()
    {
        return Debuffs.Count == 0;
    }

    /// <summary>
    /// Picks the burning debuff with the longest total Duration (the first wins a tie) and returns
    /// its Damage; when nothing burns it returns false with damage 0 and duration 1.
    /// </summary>
    public bool IsBurning(out float damage, out float duration)
    {
        bool isBurning = false;

        float highestDamage = 0f;
        float highestDuration = 0f;

        foreach (Debuff debuff in Debuffs)
        {
            if (debuff.Effect == StatusEffect.Burning)
            {
                if (highestDuration < debuff.Duration)
                {
                    highestDuration = debuff.Duration;
                    highestDamage = debuff.Damage;
                }

                isBurning = true;
            }
        }
        
        if (isBurning)
        {
            damage = highestDamage;
            duration = highestDuration;
            return true;
        }
        else
        {
            duration = 1;
            damage = 0;
            return false;
        }

    }

    /// <summary>
    /// True only when every flag in effect is set in Effects, so a combined mask requires all of
    /// its effects.
    /// </summary>
    public bool HasEffect(StatusEffect effect)
    {
        return (effect & Effects) == effect;
    }

    /// <summary>
    /// Finds the DamageablePart on the object itself, or among its children for an object tagged
    /// thePlayer. Fire passes only to a non-player object that also has a DamageableEntity with
    /// fewer than 5 debuffs. It arrives as a fire hit flagged as a debuff, using the source's burn
    /// damage and half its duration: 3 damage over 10 s becomes a hit of 3 with a 5 s burn.
    /// </summary>
    private void SpreadFire(GameObject o)
    {
        float dmg;
        float duration;
        if (IsBurning(out dmg, out duration))
        {
            DamageablePart part;
            bool isPlayer = o.tag.Equals("thePlayer");
            if (isPlayer)
            {
                part = o.GetComponentInChildren<DamageablePart>();
            }
            else
            {
                part = o.GetComponent<DamageablePart>();
            }
            if (part != null)
            {
                var c_ent = o.GetComponent<DamageableEntity>();
                if (c_ent != null && c_ent.Debuffs.Count < 5 && !isPlayer)
                {
                    part.TakeDamage(dmg, false, DamageType.Fire, WeaponType.None, (duration * 0.5f), true, true);
                }
            }

        }
    }

    /// <summary>
    /// A door kill is reported whenever Health is below 1 here, but the rest runs only if Died has
    /// a subscriber. The death material is chosen before Died fires. The died sound always comes
    /// from SoundsIfNoEmitterAttached, even when Sound is set.
    /// </summary>
    private void CheckIfDead(bool explosive, DamageType type)
    {
        if (this.Health < 1f)
        {
            if (type == DamageType.Door)
			{
				events_manager.FireDoorKill();
			}

			if (this.Died != null)
			{
				this.StopDebuffs();

				ProcessDeathEffectMaterials();

				this.Died(this.Effects, explosive, type);
				foreach (DamageablePart damageablePart in this.Parts)
				{
					damageablePart.Deregister();
				}

				EmitDiedSound();
                	events_manager.enemyDead(this.gameObject);
			}
        }
    }

	/// <summary>
	/// The last debuff with time left picks the death look: Dissolving melts, Burning burns, and
	/// anything else or nothing falls back to the standard animation.
	/// </summary>
	private void ProcessDeathEffectMaterials()
	{
		Debuff highestDebuff = null;

		//For dying with effects
		highestDebuff = Debuffs.FindLast(x => x.RemainingDuration > 0f);

		MaterialAnimation anim = standardMaterialAnimation;
		if (highestDebuff != null)
		{
			switch (highestDebuff.Effect)
			{
				case StatusEffect.Dissolving: anim = meltingDeathMaterialAnimation; break;

				case StatusEffect.Bleeding: break;

				case StatusEffect.Burning: anim = burningDeathMaterialAnimation; break;

				case StatusEffect.Irradiated: break;

				case StatusEffect.Frozen: break;

                case StatusEffect.Slowed: break;
            }
		}

		if (materialAnimation != anim)
		{
			if (materialAnimation != null)
			{
				materialAnimation.Stop();
				materialAnimation.Reset();
			}

			if (anim != null)
			{
				anim.Play();
			}
		}

		materialAnimation = anim;
	}

    /// <summary>
    /// Builds one animation per assigned material, each bound to the shared Exteriors list and a
    /// particle object; unassigned slots stay null and act as no animation. Slowed reuses the
    /// freezing particles, and both death looks use AcidMaterialAnimation.
    /// </summary>
    private void CreateMaterialAnimations()
    {
        if (EffectMaterials.ApplyMaterialEffects)
        {
            if (EffectMaterials.Standard != null)
            {
                standardMaterialAnimation = new AssignMaterialAnimation(this.Exteriors, this.EffectMaterials.Standard, this.ParticleEffects.ParticleBleeding);
            }

            if (EffectMaterials.Burning != null)
            {
                burningMaterialAnimation = new BurnMaterialAnimation(this.Exteriors, this.EffectMaterials.Burning, this.ParticleEffects.ParticleBurning, 2f);
            }

            if (EffectMaterials.Electrified != null)
            {
                electrifiedMaterialAnimation = new AssignMaterialAnimation(this.Exteriors, this.EffectMaterials.Electrified, this.ParticleEffects.ParticleIrradiated);
            }

            if (EffectMaterials.Freezing != null)
            {
                frozenMaterialAnimation = new FrozenMaterialAnimation(this.Exteriors, this.EffectMaterials.Freezing, this.ParticleEffects.ParticleFreezing, 1);
            }

            if (EffectMaterials.Slowed != null)
            {
                slowedMaterialAnimation = new AssignMaterialAnimation(this.Exteriors, this.EffectMaterials.Slowed, ParticleEffects.ParticleFreezing);
            }

            if (EffectMaterials.Melting != null)
            {
                acidMaterialAnimation = new AssignMaterialAnimation(this.Exteriors, this.EffectMaterials.Melting, this.ParticleEffects.ParticleDissolving);
            }

			//For death
			if (EffectMaterials.MeltingDeath != null)
			{
				meltingDeathMaterialAnimation = new AcidMaterialAnimation(this.Exteriors, this.EffectMaterials.MeltingDeath, this.ParticleEffects.ParticleDissolving, 2f);
			}

			if (EffectMaterials.BurningDeath != null)
			{
				burningDeathMaterialAnimation = new AcidMaterialAnimation(this.Exteriors, this.EffectMaterials.BurningDeath, this.ParticleEffects.ParticleBurning, 2f);
			}

		}
	}

    /// <summary>
    /// Adds each non-null part's Health onto the current Health and sets the part's entity to this
    /// object; MaxHealth becomes the result, e.g. parts of 50 and 30 with an inspector Health of 0
    /// give 80.
    /// </summary>
    private void SumHealthFromParts()
    {
        foreach (DamageablePart damageablePart in this.Parts)
        {
            if (damageablePart != null)
            {
                this.Health += damageablePart.Health;
                damageablePart.entity = this;
            }
        }

        this.MaxHealth = this.Health;
    }

	/// <summary>
	/// Compares the elapsed seconds, as a TimeSpan, against the shared cooldown that
	/// ResetDebuffDamageSoundCooldown restarts.
	/// </summary>
	public bool CanPlayDebuffDamageSound()
    {
        return TimeSpan.FromSeconds(Time.time - LastDebuffSoundTime) >= DMConstants.debuff_dmg_sound_cooldown;
    }
    public void ResetDebuffDamageSoundCooldown()
    {
        LastDebuffSoundTime = Time.time;
    }

	/// <summary>
	/// Debuff hits are throttled by the cooldown; direct hits always sound. The emitter type must
	/// match exactly, so a subclass of either emitter reaches the warning. Without an emitter, a
	/// random DamagedClips entry plays if there is one.
	/// </summary>
	private void EmitDamagedSound(bool isDebuff)
    {
        if (isDebuff)
        {
            if (!this.CanPlayDebuffDamageSound()) { return; }
            this.ResetDebuffDamageSoundCooldown();
        }

		if (Sound != null)
		{
			if (Sound.GetType() == typeof(EnemySoundEmitter))
			{
				((EnemySoundEmitter)Sound).PlaySound(DMEnemySound.Damage);
			}
			else if (Sound.GetType() == typeof(PlayerSoundEmitter))
			{
				((PlayerSoundEmitter)Sound).PlaySound(DMPlayerSound.Damage);
			}
			else
			{
				Debug.LogWarning(string.Format("Unhandled DamageableEntitySound (type \"{0}\")", Sound.GetType().ToString()));
			}
		}
		else
		{
			AudioClip[] clips = SoundsIfNoEmitterAttached.DamagedClips;
			if (clips.Length > 0)
			{
				// Random.Range with int arguments excludes the upper bound, so any index from 0 to
				// Length - 1 can be picked.
				AudioEngine.EmitAudio(transform.position, SoundsIfNoEmitterAttached.Channel, 1.0f, clips[UnityEngine.Random.Range(0, clips.Length)], false, 128);
			}
		}
    }

    private void EmitDiedSound()
	{
        AudioClip[] clips = SoundsIfNoEmitterAttached.DiedClips;
        if (clips.Length > 0)
        {
            AudioEngine.EmitAudio(this.transform.position, SoundsIfNoEmitterAttached.Channel, 1f, clips[UnityEngine.Random.Range(0, clips.Length)], false, 128);
        }
	}
}
