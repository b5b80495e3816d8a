/*
 * Holds the shared state that an enemy agent's behaviour reads each frame: tuning values, status
 * flags and a set of cooldowns. OnEnable connects it to the player, its DamageableEntity, the
 * scene manager components and global events, and builds the cooldowns from the inspector values.
 * Update then refreshes healing, status flags, cooldown ticks and emissive glow, while event
 * handlers set Flashlight, Damaged and Dead. Once Dead is seen, a coroutine fades the glow out.
 */
using System;
using System.Collections;
using UnityEngine;


public class CommonContext : MonoBehaviour
{
    public GameObject Player
    {
        get;
        set;
    }

    public Cooldown HurtCooldown
    {
        get;
        private set;
    }

    public Cooldown IdleCooldown
    {
        get;
        private set;
    }

    public Cooldown PanicCooldown
    {
        get;
        private set;
    }

    public Cooldown NoticeAcidTimer
    {
        get;
        private set;
    }

    public Cooldown PursueTimer
    {
        get;
        private set;
    }

    public Cooldown SeekHealingCooldown
    {
        get;
        private set;
    }

    public float Speed;
    public float RunSpeed;
    public float RotationSpeed;

    public bool Flashlight = false;

    public bool Dead = false;
    public bool Damaged = false;

    public bool Slowed = false;
    public bool Frozen = false;
    public bool Burning = false;
    public bool Enraged = false;

    public float IdleChance;

    public float GlowFadeTime = 5;

    public float HurtCooldownMin;
    public float HurtCooldownMax;

    public float IdleCooldownMin;
    public float IdleCooldownMax;

    public float CloseEnoughDistance = 1;
    public float FlashlightDetectionRange = 8;
    public float SlowPercentage = .5f;

    public float PursueLength;

    public Vector3 PlayerOffset;
    public Vector3 AgentOffset;

    public float CloseToPlayerDistance;

    public float LadderDistance = 2;

    public HealingPoint HealingPoint
    {
        get;
        set;
    }

    public DamageableEntity DamageableEntity
    {
        get;
        private set;
    }

    public PathManager pathManager
    {
        get;
        private set;
    }

    public DoorManager DoorManager
    {
        get;
        private set; 
    }

    public float PanicTime = 3;
    public float PanicSpeedMultiplier = 1.3f;
    public float PanicCooldownMin = 1;
    public float PanicCooldownMax = 2;

    public float MaxEmissive = .5f;
    public float MinEmissive = 0;

    public Animation Animation
    {
        get;
        private set;
    }

    public float MaxHealingRunDistance = 15;

    EnemyHealingNarration HealingNarration;

    public ParticleSystem HealingParticles;
    public float CritterCheckDistance = 2;

    public bool Flying = false;

    public float AttackDamage;
    public float AttackRange;
    public DamageType DamageType;
    public float HealthThreshold;
    public float HeightThreshold = 2.3f;

    public float SlowHealingRate;
    public float FastHealingRate;
    public float HealingCooldown;
    public float HealingSpeedUpDelay;

    public string WalkAnimation;
    public string DeathAnimation;
    public string HurtAnimation;
    public string AttackAnimation;
    public string IdleAnimation;
    public string TurnAnimation;
    public string MidTurnAnimation;

    private SkinnedMeshRenderer renderer;
    private DM_EffectsManager EffectsManager;
    private LightSensitivity lightSensitivity;
    private LightOverlay overlay;
    private bool once = false;
    private float healingSpeedUpTime;
    private bool receivedDamage = false;
    public bool DamagedWithExplosives = false;

    /// <summary>
    /// The Min/Max floats are copied into the Cooldown objects here, so editing those fields later
    /// does not change existing cooldowns. NoticeAcidTimer is fixed at 3 seconds, and PursueTimer
    /// and SeekHealingCooldown use one value for both bounds, so each run has that exact length.
    /// pathManager is looked up under the main camera's parent, so that camera must have a parent.
    /// </summary>
    private void OnEnable()
    {
        Player = GameObject.FindGameObjectWithTag("thePlayer");
        events_manager.onPlayerStarting += PlayerStarting;
        events_manager.FlashlightMoved += FlashlightMoved;
        
        DamageableEntity = GetComponentInChildren<DamageableEntity>();
        DamageableEntity.ReceivedDamage += ReceivedDamage;
        DamageableEntity.Died += Died;

        HurtCooldown = new Cooldown(HurtCooldownMin, HurtCooldownMax);
        IdleCooldown = new Cooldown(IdleCooldownMin, IdleCooldownMax);
        PanicCooldown = new Cooldown(PanicCooldownMin,PanicCooldownMax);
        NoticeAcidTimer = new Cooldown(3, 3);
        PursueTimer = new Cooldown(PursueLength, PursueLength);
        SeekHealingCooldown = new Cooldown(HealingCooldown, HealingCooldown);

        GrabSceneManagers();

        renderer = GetComponentInChildren<SkinnedMeshRenderer>();
        lightSensitivity = GetComponent<LightSensitivity>();
        overlay = GetComponentInChildren<LightOverlay>();
        Animation = GetComponentInChildren<Animation>();

        pathManager = Camera.main.transform.parent.GetComponentInChildren<PathManager>();
    }

    /// <summary>
    /// Runs on enable and every frame, but searches by tag only while EffectsManager or DoorManager
    /// is still unset. HealingNarration is assigned only here.
    /// </summary>
    private void GrabSceneManagers()
    {
        if (EffectsManager == null || DoorManager == null)
        {
            GameObject sceneManagers = GameObject.FindGameObjectWithTag("sceneManagers");
            if (sceneManagers != null)
            {
                EffectsManager = sceneManagers.GetComponent<DM_EffectsManager>();
                DoorManager = sceneManagers.GetComponent<DoorManager>();
                HealingNarration = sceneManagers.GetComponent<EnemyHealingNarration>();
            }
        }
    }

    /// <summary>
    /// Returns true when an active acid blob is within 6 units (squared distance under 36) and its
    /// x lies strictly between the agent's x and the player's x. Example: with the agent at x=0 and
    /// the player at x=10, a blob at x=4 that is 5 units away gives true, while a blob at x=-2
    /// gives false at any distance.
    /// </summary>
    public bool NoticeAcid()
    {
        if(EffectsManager == null)
        {
            EffectsManager = GameObject.FindGameObjectWithTag("sceneManagers").GetComponent<DM_EffectsManager>();
        }

        foreach(GameObject acidBlob in EffectsManager.AcidBlobs)
        {
            if(acidBlob.activeSelf)
            {
                Vector3 distanceVector = acidBlob.transform.position - transform.position;
                if(distanceVector.sqrMagnitude < 36)
                {   //Checks if the acid blob lies between the agent and the player
                    if( ( (acidBlob.transform.position.x < transform.position.x) && (acidBlob.transform.position.x > Player.transform.position.x) )
                        || ( (acidBlob.transform.position.x > transform.position.x) && (acidBlob.transform.position.x < Player.transform.position.x) ) )
                    {
                        return true;
                    }                    
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Removes each subscription made in OnEnable, so a disabled agent stops reacting to player,
    /// flashlight, damage and death events.
    /// </summary>
    void OnDisable()
    {
        events_manager.onPlayerStarting -= PlayerStarting;
        events_manager.FlashlightMoved -= FlashlightMoved;
        DamageableEntity.ReceivedDamage -= ReceivedDamage;
        DamageableEntity.Died -= Died;
    }

    /// <summary>
    /// Heals only while an active HealingPoint is assigned, the agent is within its Radius and
    /// alive, and Health is below MaxHealth. Each hit pushes healingSpeedUpTime to now plus
    /// HealingSpeedUpDelay. With a delay of 3 and a hit at t=10, SlowHealingRate applies until t=13
    /// and FastHealingRate after that.
    /// </summary>
    private void Regeneration()
    {
        if (receivedDamage)
        {
            healingSpeedUpTime = Time.time + HealingSpeedUpDelay;
        }

        bool hasToHeal = HealingPoint != null 
                            && HealingPoint.Active == true 
                            && Vector3.Distance(HealingPoint.transform.position, gameObject.transform.position) <= HealingPoint.Radius 
                            && DamageableEntity.Health < DamageableEntity.MaxHealth
                            && Dead == false;

        if (hasToHeal)
        {
            DamageableEntity.RegeneratedUnitsPerSecond = (Time.time > healingSpeedUpTime) ? FastHealingRate : SlowHealingRate;

            if (HealingParticles != null)
            {
                HealingParticles.Play(true);
            }

            // This call repeats on every frame the agent heals.
            HealingNarration.StartedHealing(gameObject);
        }
        else
        {
            DamageableEntity.RegeneratedUnitsPerSecond = 0;

            if (HealingParticles != null)
            {
                HealingParticles.Stop(true);
            }
        }
        // Cleared each frame, so only hits since the last Update delay fast healing.
        receivedDamage = false;
    }

    /// <summary>
    /// Healing runs before the status and cooldown updates. Frozen, Slowed and Burning are read
    /// again from DamageableEntity each frame, which overwrites any value assigned elsewhere.
    /// </summary>
    void Update()
    {
        GrabSceneManagers();

        Regeneration();

        Frozen = DamageableEntity.HasEffect(StatusEffect.Frozen);
        Slowed = DamageableEntity.HasEffect(StatusEffect.Slowed);
        Burning = DamageableEntity.HasEffect(StatusEffect.Burning);

        // These calls only count the cooldowns down; a cooldown is restarted only when some caller
        // calls Start.
        HurtCooldown.Update();
        IdleCooldown.Update();
        PanicCooldown.Update();
        NoticeAcidTimer.Update();
        PursueTimer.Update();
        SeekHealingCooldown.Update();

        Enraged = lightSensitivity.IsFreakedOut();

        // once makes the HealingPoint removal and the FadeOut start happen a single time after
        // death.
        if (Dead && !once)
        {
            if (HealingPoint != null)
            {
                HealingPoint.RemoveFriendly(gameObject);
            }

            once = true;

            StartCoroutine(FadeOut());
        }

        if(!Dead)
        {
            // Maps annoyance to emission. With MinEmissive 0, MaxEmissive .5 and an annoyance
            // ratio of 3/6 = 0.5, maskStrength is 0.25, and the clamp keeps it within Min..Max.
            // PingPong then swings the glow between 0 and that value over a 2-second cycle.
            float maskStrength = MinEmissive + Mathf.Clamp(lightSensitivity.annoyanceLevel / lightSensitivity.annoyanceTrigger, 0, 1) * (MaxEmissive - MinEmissive);
            float glowStrength = maskStrength * Mathf.PingPong(Time.time, 1);
            if(renderer != null )
            {
                if(renderer.material.HasProperty("_emissionMaskStrength"))
                    renderer.material.SetFloat("_emissionMaskStrength", maskStrength);

                if (renderer.material.HasProperty("_glowStrength"))
                    renderer.material.SetFloat("_glowStrength", glowStrength);
            }
        }

    }

    /// <summary>
    /// Captures the glow and overlay intensity at the moment of death, then scales them by fade,
    /// which drops by deltaTime/GlowFadeTime each frame. With GlowFadeTime 5, the loop ends after
    /// about 5 seconds. Update stops writing emission once Dead is set, so after death only this
    /// coroutine changes it.
    /// </summary>
    IEnumerator FadeOut()
    {
        float fade = 1;

        float beginMask = MinEmissive + Mathf.Clamp(lightSensitivity.annoyanceLevel / lightSensitivity.annoyanceTrigger, 0, 1) * (MaxEmissive - MinEmissive);
        float beginGlow = beginMask * Mathf.PingPong(Time.time, 1);
        float beginIntensity = 1;

        if (overlay != null)
        {
            beginIntensity = overlay.Intensity;
        }

        while (fade > 0)
        {
            if (overlay != null)
            {
                overlay.Intensity = beginIntensity * fade;
            }

            if (renderer != null)
            {
                if (renderer.material.HasProperty("_emissionMaskStrength"))
                    renderer.material.SetFloat("_emissionMaskStrength", beginMask * fade);

                if (renderer.material.HasProperty("_glowStrength"))
                    renderer.material.SetFloat("_glowStrength", beginGlow * fade);
            }

            fade -= Time.deltaTime / GlowFadeTime;
            yield return null;
        }
    }
    
    /// <summary>
    /// Flashlight is true when the light is on, the agent is closer than FlashlightDetectionRange,
    /// and the cosine between the beam and the direction to the agent is above 0.9. For a
    /// unit-length beam direction, that is a cone of about 26 degrees.
    /// </summary>
    private void FlashlightMoved(Vector3 position, Vector3 direction, bool on)
    {
        Vector3 toPredator = transform.position - position;
        float distance = toPredator.magnitude;
        toPredator.Normalize();
        Flashlight =  on && Vector3.Dot(direction, toPredator) > 0.9f && distance < FlashlightDetectionRange;
    }

    /// <summary>
    /// Only sets the flag; Update handles cleanup and fading on its next run.
    /// </summary>
    void Died(StatusEffect effects, bool explosive, DamageType type)
    {
        Dead = true;
    }

    /// <summary>
    /// Damaged is only ever set to true in this class, while receivedDamage is cleared each frame
    /// by Regeneration.
    /// </summary>
    void ReceivedDamage(bool recoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff)
    {
        DamagedWithExplosives = explosive;

        Damaged = true;
        receivedDamage = true;
    }

    /// <summary>
    /// Replaces the player found by tag in OnEnable with the one the event reports.
    /// </summary>
    void PlayerStarting(GameObject player)
    {
        this.Player = player;
    }
}
