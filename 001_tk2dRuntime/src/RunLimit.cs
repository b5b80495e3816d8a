/*
 * Stamina for running. The budget scales with the health ratio, drains in seconds while running
 * and refills otherwise, and it sets PlayerMovement.CanRun at the empty and full ends. Each frame
 * it reports the level as a fraction of FullHealthRunTime.
 */
using UnityEngine;

public class RunLimit : MonoBehaviour
{
    public float FullHealthRunTime = 0f;
    public float FullHealthRecoveryTime = 0f;

    private float MaxRunTime = 0f;

    public float RunTimeLeft;

    private PlayerMovement movement;
    private DamageableEntity damageableEntity;

    void Start()
    {
        movement = GetComponent<PlayerMovement>();
        damageableEntity = GetComponent<DamageableEntity>();

        RunTimeLeft = (damageableEntity.Health / damageableEntity.MaxHealth) * FullHealthRunTime;

        events_manager.PlayerSpawned += PlayerSpawned;
    }

    void PlayerSpawned()
    {
        RunTimeLeft = (damageableEntity.Health / damageableEntity.MaxHealth) * FullHealthRunTime;
    }

    void OnDisable()
    {
        events_manager.PlayerSpawned -= PlayerSpawned;
    }

    void Update()
    {
        float fHealthRatio = damageableEntity.Health / damageableEntity.MaxHealth;

        MaxRunTime = (fHealthRatio * FullHealthRunTime);
        if (movement.currentState == PlayerEnums.PlayerState.running)
        {
            RunTimeLeft -= Time.deltaTime;
        }
        else
        {
            // A full-health meter refills from empty in FullHealthRecoveryTime seconds. Example:
            // run time 4, recovery 8 and health ratio 0.5 give 0.25 s per second toward a cap of
            // 2.
            RunTimeLeft += Time.deltaTime * (FullHealthRunTime / FullHealthRecoveryTime) * fHealthRatio;
        }

        RunTimeLeft = Mathf.Clamp(RunTimeLeft, 0f, MaxRunTime);

        // Running is blocked once the meter is empty and allowed again only when it is full, not
        // as soon as it starts to refill.
        if (RunTimeLeft <= 0)
        {
            movement.CanRun = false;
        }

        if (RunTimeLeft >= MaxRunTime)
        {
            movement.CanRun = true;
        }

        events_manager.FireStaminaBarChanged(RunTimeLeft / FullHealthRunTime, !movement.CanRun);
    }
}
