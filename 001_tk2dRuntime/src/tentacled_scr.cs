/*
 * Stationary tentacle enemy run by a state machine. Each frame UpdateStatus picks attack when the
 * player is inside the AttackRange box on the side the tentacle faces: above a floor tentacle,
 * below a ceiling one. Otherwise it picks enraged when its LightSensitivity is freaked out, else
 * idle. Idle and enraged only crossfade looping clips. Attack plays a one-shot clip, maxes
 * annoyance, and after AttackDamageDelay hurts the player if the player is still in range. Taking
 * damage also maxes annoyance. Death halts the machine permanently and plays the die clip.
 */
using UnityEngine;
using System.Collections;

public class tentacled_scr : MonoBehaviour {

	public TentacleTypes TentacleType;
	public float AttackDamage;
	public float AttackRange;

	public float AttackCooldown;
	public float AttackCooldownEnraged;
	private float AttackCooldownTimer;
	public float AttackDamageDelay;

	//data
	public DamageType TentacleJuice;
	public tentacledStates CurrentState;
	public tentacled_animations animz;
	 
	DamageableEntity death;
	LightSensitivity lightsen;
	Animation ani;
	DamageablePart player;
	EnemySoundEmitter sound;

	//states
	public enum tentacledStates{
		idle,
		enraged,
		attack,
		dead
	}
	
	void Awake () {
		GrabComponents();
		ConfigureAnimations();
		ani.Play(animz.idle.name);
	}

	/// <summary>
	/// Entering dead makes Update return early from now on. StopAll cuts any attack clip still
	/// playing.
	/// </summary>
	void death_Died(StatusEffect effects, bool explosive, DamageType type)
	{
        if(sound != null)
        {
            sound.StopLoopedSounds();
        }
		ChangeState(tentacledStates.dead);
		ani.CrossFade(animz.die.name, .25f, PlayMode.StopAll);
	}
	
	void Start () {

		// UpdateStatus zeroes this whenever the player is out of attack position, so this initial
		// wait only applies if the player starts in position.
		AttackCooldownTimer = AttackCooldown;
        sound.PlaySound(DMEnemySound.Idle, true);
	}
	
	// Update is called once per frame
	void Update () {

		if(CurrentState == tentacledStates.dead){
			return;
		}
		ChangeState(UpdateStatus());

	
		switch (CurrentState){

				case tentacledStates.idle:
					IdleState();
					break;
				case tentacledStates.enraged:
					EnragedState();
					break;
				case tentacledStates.attack:
					AttackState();
					break;
			}
	}

	tentacledStates UpdateStatus(){

		// CheckPlayerDistance returns false when the player is inside the range box, so false here
		// means close enough.
		if(CheckPlayerDistance() == false && CheckHeight()){
			return tentacledStates.attack;
		}
		// Leaving attack position clears the cooldown. The next time the player enters, the attack
		// starts at once.
		AttackCooldownTimer = 0;
		if(lightsen.IsFreakedOut()){
			return tentacledStates.enraged;
		}
		return tentacledStates.idle;
	}

	void IdleState(){
		ani.CrossFade(animz.idle.name, .25f);
	}
	
	void EnragedState(){

		if(PlayerToTheRight()){
			ani.CrossFade(animz.enraged_right.name, .25f);
		}else{
			ani.CrossFade(animz.enraged_left.name, .25f);
		}
	}

	void AttackState(){
		// While an attack clip plays, nothing happens, and the cooldown does not tick.
		if(IsPlayingAttackAnimation()){
			return;
		}

		// During the cooldown the tentacle holds its enraged pose toward the player.
		if(AttackCooldownTimer > 0){
			AttackCooldownTimer -= Time.deltaTime;
			EnragedState();
			return;
		}
		// Each attack picks its wait at that moment: the enraged cooldown if the tentacle is
		// freaked out, else the normal one.
		AttackCooldownTimer = ReturnCooldown();

		if(PlayerToTheRight()){
			ani.CrossFade(animz.attack_right.name, .25f);
		}else{
			ani.CrossFade(animz.attack_left.name, .25f);
		}
		//keep angry.
		lightsen.annoyanceLevel = lightsen.annoyanceMax;
        if (sound != null)
        {
            sound.PlaySound(DMEnemySound.Attack);
        }
		StartCoroutine(HurtPlayer(AttackDamageDelay));
	}

	bool CheckPlayerDistance(){
		
		// Per-axis box test with strict bounds. With AttackRange 2, an offset of (1.5, 1, 0) is in
		// range and (2, 0, 0) is not.
		if(Mathf.Abs(transform.position.x - PlayerMovement.PlayerPosition.x) < AttackRange 
		   && Mathf.Abs(transform.position.y - PlayerMovement.PlayerPosition.y) < AttackRange
		   && System.Math.Abs(transform.position.z - PlayerMovement.PlayerPosition.z) < AttackRange)
		{
			return false;
		}
		return true;
	}

	bool CheckHeight(){
		
		// A floor tentacle reaches only a player above it, and a ceiling tentacle only a player at
		// or below it.
		if(PlayerAbove() && TentacleType == TentacleTypes.floor){
			return true;	
		}
		if(!PlayerAbove() && TentacleType == TentacleTypes.ceiling){
			return true;	
		}
		return false;
	}

	bool PlayerToTheRight(){
		
		// Equal x counts as the player being on the left.
		if(transform.position.x < PlayerMovement.PlayerPosition.x){
			return true;
		}else{
			return false;
		}
	}

	bool PlayerAbove(){
		
		if(transform.position.y < PlayerMovement.PlayerPosition.y){
			return true;
		}
		return false;
		
	}

	void ChangeState(tentacledStates newState){

		// The early return means sounds play only on real state changes. The attack and dead
		// states get no sound here.
		if(newState == CurrentState){
			return;
		}
		CurrentState = newState;
        if (sound != null)
        {
            switch (newState)
            {
                case tentacledStates.idle:
                    sound.PlaySound(DMEnemySound.Idle, true);
                    break;
                case tentacledStates.enraged:
                    sound.PlaySound(DMEnemySound.Angry, true);
                    break;
            }
        }
	}

	void GrabComponents(){

		death = GetComponent<DamageableEntity>();
		lightsen = GetComponent<LightSensitivity>();
		ani = GetComponentInChildren<Animation>();
        sound = GetComponentInChildren<EnemySoundEmitter>();
		death.Died += death_Died;
		death.ReceivedDamage += death_ReceivedDamage;
	}

	void death_ReceivedDamage(bool recoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff)
	{
		lightsen.annoyanceLevel = lightsen.annoyanceMax;
	}

	void OnEnable(){
		// Removing first keeps the handler from being added twice after GrabComponents.
		death.Died -= death_Died;
		death.Died += death_Died;
	}

	void OnDisable(){
		death.Died -= death_Died;
	}

	void ConfigureAnimations ()
	{
		// Wrap modes are set on the clips themselves and layers on the Animation states. Attack
		// and die sit on layer 1, so they override the looping layer 0 clips.
		animz.idle.wrapMode = WrapMode.Loop;
		ani[animz.idle.name].layer = 0;

		animz.enraged_right.wrapMode = WrapMode.Loop;
		ani[animz.enraged_right.name].layer = 0;
		animz.enraged_left.wrapMode = WrapMode.Loop;
		ani[animz.enraged_left.name].layer = 0;

		animz.attack_left.wrapMode = WrapMode.Once;
		ani[animz.attack_left.name].layer = 1;
		animz.attack_right.wrapMode = WrapMode.Once;
		ani[animz.attack_right.name].layer = 1;

		animz.die.wrapMode = WrapMode.Once;
		ani[animz.die.name].layer = 1;
	}

	IEnumerator HurtPlayer(float theDelay){
		
		yield return new WaitForSeconds(theDelay);
		
		// The player's DamageablePart is looked up by tag on the first hit, then cached.
		if(player == null){
			player = GameObject.FindGameObjectWithTag("thePlayer").GetComponentInChildren<DamageablePart> ();
		}
		
		// Range is checked again after the delay, so a player who moves away in time takes no
		// damage, and a dead tentacle deals none.
		if(CheckPlayerDistance() == false && CurrentState != tentacledStates.dead) {

			//notification
			events_manager.NotificationAdd(8);
			
			player.TakeDamage(AttackDamage, false, TentacleJuice);
			
		}
	}

	float ReturnCooldown(){

		if(lightsen.IsFreakedOut()){
			return AttackCooldownEnraged;
		}else{
			return AttackCooldown;
		}
	}

	bool IsPlayingAttackAnimation(){
		
		if(ani.IsPlaying(animz.attack_left.name) || ani.IsPlaying(animz.attack_right.name)){
			return true;
		}
		return false;
	}
}

/// <summary>
/// Inspector clip set. ConfigureAnimations indexes the Animation component by each clip's name, so
/// every clip must also exist on that component.
/// </summary>
[System.Serializable]
public class tentacled_animations{
	public AnimationClip idle;
	public AnimationClip enraged_right;
	public AnimationClip enraged_left;
	public AnimationClip attack_left;
	public AnimationClip attack_right;
	public AnimationClip die;
}
