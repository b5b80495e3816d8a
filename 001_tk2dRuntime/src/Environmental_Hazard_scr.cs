using UnityEngine;
public class Environmental_Hazard_scr : MonoBehaviour
{
    public DamageType HazardType;
    /// <summary>
    /// Duration 0 still fizzes out at once; only a negative value keeps the hazard.
    /// </summary>
    public float Duration; // set negative to disable despawning.
    public float DamagePerTick;    
    public float TickDuration = 0.25f;  // Damage will never be delivered faster than this.
    public float DisableDelay = 0.5f; // How long it'll take for the gas to actually disappear.
    private float TickTimer;
    public bool HurtsOnEnter; // Does the air hurt on player/enemy entry?
    public bool CausesRecoil;
    public bool CurrentlyActive = true;
    internal ParticleSystem particle;
    private bool HurtTime;
    


    void Start()
    {
        this.particle = particleSystem;
        ResetHurtTimer();
        if (Duration >= 0)
        {
            Invoke("FizzOut", Duration);
        }
    }

    void FizzOut()
    {
        this.collider.enabled = false;
        this.particle.enableEmission = false;
        Invoke("NukeNow", DisableDelay);
    }

    void NukeNow()
    {
        this.gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider coo) // For both enemies and the player.
    {
        if (!CurrentlyActive) { return; }
        // Damage on entry ignores the tick timer, so entering can hit twice close together.
        if (HurtsOnEnter && coo.GetComponent<DamageablePart>())
        {
            coo.GetComponent<DamageablePart>().TakeDamage(DamagePerTick, false, HazardType, WeaponType.None);
        }
    }
    void OnTriggerStay(Collider coo) // For both enemies and the player.
    {
        if (!CurrentlyActive) { return; }

        if (coo.GetComponent<DamageablePart>() && HurtTime) // Is the thing in the hurtable state, and is the object damageable?
        {
            coo.GetComponent<DamageablePart>().TakeDamage(DamagePerTick, false, HazardType, WeaponType.None, CausesRecoil);
            // The timer is shared by every collider inside, so one tick damages only the first
            // collider to arrive.
            ResetHurtTimer(); // reset the damage timer, so no more damage is dealt this frame.
        }
    }

    void ResetHurtTimer()
    {
        HurtTime = false;
        TickTimer = TickDuration;
    }

    void Update()
    {
        if (!CurrentlyActive) { return; }

        if (TickTimer > 0) // If the timer isn't on zero, count down. 
        {
            TickTimer -= Time.deltaTime;
        }
        else // If the timer's zero, it's time to hurt things.
        {
            HurtTime = true;
        }
    }

}
