/*
 * Stationary enemy that reacts to light. While its LightSensitivity reports it freaked out, it
 * stays alerted. It then starts an explosion countdown when the player is within
 * playerTriggerDistance, or when a living damageable collider enters its trigger near the player.
 * If it dies while alerted, it also explodes. When the countdown ends, it spawns every explosion
 * prefab and deactivates itself. The exploded flag keeps the countdown from starting twice. Death
 * is stored in WorldState, so Load hides a blister that is already dead.
 */
using UnityEngine;
using System.Collections;

public class explodingBlister : MonoBehaviour {

	public float ActivationDistance = 10;
	public float playerTriggerDistance;
	public float explosionCountDown;
	public GameObject[] explosion;
	private explosionEntity theBoom;
	public string idleAnim;
	public string activeAnim;
	public EnemySoundEmitter Sound;

    internal LightSensitivity lightSensitivity;
    DamageableEntity damageableEntity;
	Transform playa, tranny;
	Animation anim;
	protected bool exploded = false;
    internal bool alerted = false;
	string currentAnim;
    DamageableEntity ent;

	void Awake(){
		lightSensitivity = GetComponent <LightSensitivity>();
		if(GetComponentInChildren < Animation >()){
			anim = GetComponentInChildren < Animation >();
		}

		ent = GetComponent<DamageableEntity>();
		tranny = transform;

		if(GameObject.FindGameObjectWithTag("thePlayer")){
			playa = GameObject.FindGameObjectWithTag("thePlayer").transform;
		}
        // The Awake tag lookup may find no player. This event supplies the transform when a player
        // starts later.
        events_manager.onPlayerStarting += events_manager_onPlayerStarting; 
		ent.Died += ent_Died;
	}

    protected virtual void ent_Died(StatusEffect effects, bool explosive, DamageType type)
	{
		if(alerted && !exploded) {
			doExplosion();	
		}
	}

	void events_manager_onPlayerStarting(GameObject thisPlayer){
		playa = thisPlayer.transform;
	}

    void OnDisable(){
        events_manager.onPlayerStarting -= events_manager_onPlayerStarting;
    }

	// Use this for initialization
	void Start () {
		
		if(anim != null){
			anim[idleAnim].normalizedTime = Random.Range(0.0f, 1.0f);
		}
		Load();
        Sound.PlaySound(DMEnemySound.Idle, true);
	}
	
	// Update is called once per frame
	void Update () {
		
		doLightStuff();
		doAnimation();
		
	}
	
    protected virtual void doLightStuff ()
    {
		// Without a player transform, no distance can be checked, so alert state stays frozen.
		if(playa == null) {
			return;	
		}

        // The previous value lets the angry and idle sounds play only on transitions, not every
        // frame.
        bool oldAlerted = alerted;

        if (lightSensitivity.IsFreakedOut())
        {
            alerted = true;
            if(!oldAlerted)
                Sound.PlaySound(DMEnemySound.Angry, true);

            if (CheckPlayerDistance(playerTriggerDistance) && !exploded) {
                doExplosion();	
            }
        }
        else
        {
            alerted = false;
            if(oldAlerted)
                Sound.PlaySound(DMEnemySound.Idle, true);
        }
    }



	bool CheckPlayerDistance(float dist){
		
		// Full 3D distance with a strict comparison, so exactly dist away does not count.
		if(Vector3.Distance(tranny.position, playa.position) < dist){
			return true;
		}else{
			return false;
		}
	}

    void doAnimation()
    {
		
		if(anim == null){
			return;
		}
		string tempAnim;
		// The animation follows raw annoyance against its trigger, not IsFreakedOut, so it can
		// differ from the alert state.
		if(lightSensitivity.annoyanceLevel > lightSensitivity.annoyanceTrigger) {
			tempAnim = activeAnim;
		}else {
			tempAnim = idleAnim;
		}
		
		// An unchanged clip is simply replayed each frame. A change crossfades over 2 seconds.
		if(currentAnim == tempAnim){
			anim.Play(currentAnim);	
		}else{
			anim.CrossFade(tempAnim, 2);	
		}
		
		currentAnim = tempAnim;
    }

	protected void doExplosion(){
		// The flag is set before the countdown starts, so the !exploded checks in the other paths
		// fail while waiting.
		exploded = true;
		StartCoroutine(processExplosion(explosionCountDown));
        Sound.StopLoopedSounds();
	}

	IEnumerator processExplosion(float thisLong){
			yield return new WaitForSeconds(thisLong);
			explodz();
	}

	void explodz() {
        Sound.PlaySound(DMEnemySound.Attack);
		foreach (GameObject anExplosion in explosion) {
			GameObject.Instantiate(anExplosion, transform.position, transform.rotation);
		}
		dieNow();
	}

	protected virtual void dieNow(){

		// Saving before deactivation records the death, so Load hides the object next time.
		Save();
		events_manager.enemyDead(gameObject);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Lets other code set the flag directly. True blocks every path that starts an explosion.
	/// </summary>
	public void SetExplosion(bool isExploded)
	{
		exploded = isExploded;
	}

	void Load(){
		bool dead = false;
		// Only a stored true hides the object. A missing state leaves it active.
		if(WorldState.Instance.GetBoolState(CreateId(), out dead)){
			if(dead) {
				this.gameObject.SetActive(false);	
			}
		}
	}
	
	void Save(){
		
		WorldState.Instance.SaveBoolState(CreateId(), true);
	}
	
	string CreateId(){
		
		return utils.Id(this.gameObject, "explodingBlister", "dead");
	}

	void OnTriggerEnter(Collider other) {
		// All conditions must hold. The blister is alerted, the player is within
		// ActivationDistance, and the collider carries a DamageablePart plus a DamageableEntity
		// with health above zero.
		if(alerted && CheckPlayerDistance(ActivationDistance) && other.transform.GetComponent<DamageablePart>()
			&& other.transform.GetComponent<DamageableEntity>() != null 
			&& other.transform.GetComponent<DamageableEntity>().Health > 0
			&& !exploded) {
			doExplosion();	
		}
	}
	
}
