/*
 * Holds the hunter's tuning values and state flags that the behavior-tree nodes read. OnEnable
 * finds the player by tag, subscribes to events_manager and DamageableEntity events, and
 * configures the animation clips; OnDisable removes the same handlers. The handlers set Dead,
 * Damaged, Flashlight and Player. Update refreshes Frozen and Slowed from status effects every
 * frame and advances IdleCooldown.
 */
using UnityEngine;


public class HunterContext : MonoBehaviour
{
	public float Speed;
    public float RotationSpeed;
    public float AttackDistance;
    public float AttackDamage;

    public int IdleChance;

	public bool Flashlight;
    public bool Dead;
    public bool Damaged;
    public bool Slowed;
    public bool Frozen;

    public GameObject Player { get;set;}

    public float CloseEnoughDistance = 1.0f;
    public Cooldown IdleCooldown { get; set; }
    public float SlowPercentage = 0.5f;
    public float IdleCooldownMin = 0.2f;
    public float IdleCooldownMax = 0.5f;

    private DamageableEntity damageableEntity;

    void OnEnable()
    {
        // A new cooldown is built on every enable, so it starts over each time.
        this.IdleCooldown = new Cooldown(this.IdleCooldownMin, this.IdleCooldownMax);

		this.Player = GameObject.FindGameObjectWithTag("thePlayer");
		events_manager.onPlayerStarting += this.PlayerStarting;
		events_manager.FlashlightMoved += FlashlightMoved;

        this.damageableEntity = this.GetComponent<DamageableEntity>();
        this.damageableEntity.ReceivedDamage += this.ReceivedDamage;
        this.damageableEntity.Died += this.Died;

        Animation animation = this.GetComponentInChildren<Animation>();

        // Walk loops on layer 0; the one-shot clips sit on layer 1, which takes precedence while
        // they play.
        animation["Walk-POLISH"].wrapMode = WrapMode.Loop;
        animation["Walk-POLISH"].layer = 0;
        animation["Walk-POLISH"].speed = 1.0f;

        animation["Attack-POLISH"].wrapMode = WrapMode.Once;
        animation["Attack-POLISH"].layer = 1;

		animation["Death-POLISH"].wrapMode = WrapMode.Once;
		animation["Death-POLISH"].layer = 1;

        animation["Idle1-POLISH"].wrapMode = WrapMode.Once;
        animation["Idle1-POLISH"].layer = 1;
    }

    void OnDisable()
    {
        events_manager.onPlayerStarting -= this.PlayerStarting;
        events_manager.FlashlightMoved -= FlashlightMoved;
        this.damageableEntity.ReceivedDamage -= this.ReceivedDamage;
        this.damageableEntity.Died -= this.Died;
    }

    void Update()
    {
        this.Frozen = this.damageableEntity.HasEffect(StatusEffect.Frozen);
        this.Slowed = this.damageableEntity.HasEffect(StatusEffect.Slowed);

        this.IdleCooldown.Update();
    }



	void FlashlightMoved(Vector3 position, Vector3 direction, bool on)
	{
		Vector3 toEnemy = this.transform.position - position;
		float distance = toEnemy.magnitude;
		toEnemy.Normalize();

        // True only while the light is on, the enemy is under 6 units away, and the beam points at
        // it. For a unit-length direction, a dot product above 0.9 means within about 26 degrees.
        this.Flashlight = on && Vector3.Dot(direction, toEnemy) > 0.9f && distance < 6.0f;
        
	}

    void Died(StatusEffect effects, bool explosive, DamageType type)
    {
        this.Dead = true;
    }

    void ReceivedDamage(bool recoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff)
    {
        // Stays true until DamagedCondition reads and clears it.
        this.Damaged = true;
    }

    void PlayerStarting(GameObject player)
    {
        this.Player = player;
    }
}
