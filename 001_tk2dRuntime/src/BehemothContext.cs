/*
 * Holds the Behemoth's tuning values and the four Cooldown timers that the behaviour nodes read
 * and restart. Start builds each cooldown from its time-between value and assigns animation layers
 * and wrap modes. Update then ticks every cooldown once per frame. While Lunging is set,
 * collisions with crawler or exploder objects launch them and deal damage equal to their Health.
 */
using UnityEngine;



public class BehemothContext : MonoBehaviour {
    public AnimationClip SpitAnimation;
    public AnimationClip TauntAnimation;
    public AnimationClip LungeAttackAnimation;
    public GameObject SpitObject;
    public Transform SpitSource;
    
    public float TimeBetweenSpits;
    
    /// <summary>
    /// Compared with an integer roll from 1 to 100 in the RandomTaunt node.
    /// </summary>
    public int TauntChance;
    
    /// <summary>
    /// Toggled by the EnableLunge and DisableLunge nodes; read by IsLunging and by OnCollisionEnter
    /// below.
    /// </summary>
    public bool Lunging;
    
    public Vector3 SpitTargetOffset = new Vector3(0f, 2f, 0f);
    public float MinSpittingDistance = 3f;
    public float MaxSpittingDistance = 8f;
    public float SpitStrength = 15f;
	
  	public float LungeDamage = 60f;
    public float TimeBetweenTaunts = 4f;
	public float TimeBetweenAttacks = 1f;
	public float LungeRange = 5f;
	public float LungeMoveDistance = 2f;
	public float TimeBetweenLunges = 3f;
	public float StopMovingDuringLungeAfterSeconds = 1f;
	public float ShakeCameraDuringLungeAfterSeconds = 0.8f;
	public float CameraShakeMultiplier = 2f;
	public float CameraShakeDuration = 0.5f;
	public float ApplyDamageDuringLungeAfterSeconds = 0.8f;
	public float LungeDamageRange = 5f;
	
	public Cooldown SpittingCooldown {
		get; 
		private set;
	}
	
	public Cooldown TauntCooldown {
		get;
		private set;
	}
	
	public Cooldown AttackCooldown {
		get;
		private set;
	}
	
	public Cooldown LungeCooldown {
		get;
		private set;
	}
	
	private Animation animationComponent;
	private CommonContext context;
	
	// Use this for initialization
	void Start () {
		animationComponent = GetComponentInChildren<Animation>();
		context = GetComponent<CommonContext>();
		// The cooldowns only exist after this runs, so the nodes that read them and Update both
		// depend on Start having run first.
		SpittingCooldown = new Cooldown(TimeBetweenSpits, TimeBetweenSpits);
		TauntCooldown = new Cooldown(TimeBetweenTaunts, TimeBetweenTaunts);
		AttackCooldown = new Cooldown(TimeBetweenAttacks, TimeBetweenAttacks);
		LungeCooldown = new Cooldown(TimeBetweenLunges, TimeBetweenLunges);
		
		// One-shot clips on layer 2 take precedence over the looping walk on layer 1, and
		// WrapMode.Once makes IsPlaying turn false at a clip's end, which is what the behaviour
		// nodes wait for.
		animationComponent[SpitAnimation.name].layer = 2;
		animationComponent[SpitAnimation.name].wrapMode = WrapMode.Once;
		animationComponent[context.WalkAnimation].layer = 1;
        animationComponent[context.WalkAnimation].wrapMode = WrapMode.Loop;
		animationComponent[context.AttackAnimation].layer = 2;
		animationComponent[context.AttackAnimation].wrapMode = WrapMode.Once;
		animationComponent[context.IdleAnimation].layer = 2;
		animationComponent[context.IdleAnimation].wrapMode = WrapMode.Once;
		animationComponent[TauntAnimation.name].layer = 2;
		animationComponent[TauntAnimation.name].wrapMode = WrapMode.Once;
		animationComponent[LungeAttackAnimation.name].layer = 2;
		animationComponent[LungeAttackAnimation.name].wrapMode = WrapMode.Once;
		animationComponent[context.HurtAnimation].layer = 2;
		animationComponent[context.HurtAnimation].wrapMode = WrapMode.Once;
	}
	
	// Update is called once per frame
	void Update () {
		SpittingCooldown.Update();
		TauntCooldown.Update();
		AttackCooldown.Update();
		LungeCooldown.Update();
	}
	
	void OnCollisionEnter(Collision collision) {
		// Damage other objects on if this enemy is lunging.
		if(!Lunging){
			return;
		}
		
		string objectName = collision.gameObject.name.ToLower();
		
		// Names are lower-cased before matching, so a name such as "Crawler(Clone)" still matches.
		if(objectName.Contains("crawler") || objectName.Contains("exploder")){
			DamageablePart enemy = collision.gameObject.GetComponent<DamageablePart>();
			
			if(enemy != null){
				// Launch enemy in the same direction the lunge was going
				Vector3 direction = transform.TransformDirection(new Vector3(0f, 0.5f, 1f));
				// The direction is local forward tilted upward by half; (0, 0.5, 1) has length
				// about 1.12, so the impulse is about 22.4.
				collision.gameObject.rigidbody.AddForce(direction * 20f, ForceMode.Impulse);
				// The damage passed is the part's own Health value, with the Normal damage type.
				enemy.TakeDamage(enemy.Health, false, DamageType.Normal);
			}
		}
	}
}
