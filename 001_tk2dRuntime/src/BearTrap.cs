/*
 * Drives a bear trap through a timed state machine that checks the player each frame. Start caches
 * components and subscribes to the player-start event, which supplies the player transform and
 * damage target that Update relies on. While Active, the trap closes when the player comes within
 * TriggerDistance, deals Damage once CloseTime elapses, reopens over OpenTime after ClosedTime,
 * then returns to Active or Hidden. Light that freaks it out hides it, and the end of that state
 * brings it back to Active.
 */
using UnityEngine;

public class BearTrap : MonoBehaviour 
{
    private LightSensitivity lightSensitivity;
    private Animation cachedAnimation;
    private Transform playerTransform;
    private Transform cachedTransform;
    private DamageablePart playerDamageablePart;
    private float passTime;
    private EnemySoundEmitter soundEmitter;
    public float TriggerDistance;
    public float CloseTime = 0.3f;
    public float ClosedTime = 1.0f;
    public float OpenTime = 1.0f;
    public float Damage;
    public BearTrapState State;
    public ParticleSystem Particles;

    public AnimationClip Active;
    public AnimationClip Hidden;

    public enum BearTrapState { Hidden,Active,Close,Closed, Open }

    void Start () 
    {
        Particles.Stop(true);
        soundEmitter = GetComponentInChildren<EnemySoundEmitter>();
        lightSensitivity = GetComponent<LightSensitivity>();
        cachedAnimation = GetComponentInChildren<Animation>();
        cachedTransform = transform;
        events_manager.onPlayerStarting += PlayerStarting;
        cachedAnimation[Active.name].layer = 0;
        cachedAnimation[Hidden.name].layer = 0;
        cachedAnimation[Active.name].wrapMode = WrapMode.PingPong;
        cachedAnimation[Hidden.name].wrapMode = WrapMode.PingPong;

    }
    void OnDestroy()
    {
        // Unsubscribes so the event no longer calls into a destroyed trap.
        events_manager.onPlayerStarting -= PlayerStarting;
    }

    void PlayerStarting(GameObject player)
    {
        playerTransform = player.transform;
        playerDamageablePart = player.GetComponentInChildren<DamageablePart>();
    }
	
	/// <summary>
	/// The state checks are separate ifs run in order, so a state entered earlier in a frame can be
	/// checked again later in the same frame; each timed step stores its deadline in passTime.
	/// </summary>
	void Update () 
    {
        if (State == BearTrapState.Active)
        {
            if (Vector3.Distance(playerTransform.position, cachedTransform.position) < TriggerDistance)
            {
                passTime = Time.time + CloseTime;
                cachedAnimation.CrossFade(Hidden.name, CloseTime);
                Particles.Play(true);                
                State = BearTrapState.Close;
                soundEmitter.PlaySound(DMEnemySound.Attack);
            }
            // This runs after the distance check, so light hides the trap even in the frame it
            // started closing.
            if (lightSensitivity.IsFreakedOut())
            {
                cachedAnimation.CrossFade(Hidden.name);
                State = BearTrapState.Hidden;
                soundEmitter.PlaySound(DMEnemySound.Idle,true);
            }
        }
        if (State == BearTrapState.Hidden)
        {
            if (!lightSensitivity.IsFreakedOut())
            {
                cachedAnimation.CrossFade(Active.name);
                State = BearTrapState.Active;
                soundEmitter.PlaySound(DMEnemySound.Angry, true);
                soundEmitter.PlaySound(DMEnemySound.AttackReady);
            }
        }
        // Example with the default times, triggered at t=10: damage lands after t=10.3, reopening
        // starts after t=11.3, and the trap rearms or hides after t=12.3. The player is damaged
        // without a second distance check.
        if (State == BearTrapState.Close && Time.time > passTime)
        {
            Particles.Stop(true);
            playerDamageablePart.TakeDamage(Damage, false, DamageType.Normal, WeaponType.None, true);
            passTime = Time.time + ClosedTime;
            State = BearTrapState.Closed;
        }
        if (State == BearTrapState.Closed && Time.time > passTime)
        {
            cachedAnimation.CrossFade(Active.name,OpenTime);
            passTime = Time.time + OpenTime;
            State = BearTrapState.Open;
            soundEmitter.PlaySound(DMEnemySound.AttackReady);
        }
        if (State == BearTrapState.Open && Time.time > passTime)
        {
            if (!lightSensitivity.IsFreakedOut())
            {
                cachedAnimation.CrossFade(Active.name);
                State = BearTrapState.Active;
            }
            else
            {
                cachedAnimation.CrossFade(Hidden.name);
                State = BearTrapState.Hidden;
            }
        }
	}
}
