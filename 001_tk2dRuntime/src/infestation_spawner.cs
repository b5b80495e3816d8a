/*
 * Spawner whose state follows its LightSensitivity each frame. While freaked and off cooldown, it
 * instantiates an enemy at placeToSpawn, with at most MaxConcurrentEnemies counted alive. The
 * first SpawnsBeforeHardEnemies spawns use enemyToSpawn; later ones pick HardEnemiesToSpawn with
 * probability HardEnemyChance. Spawned enemies carrying deathBehaviourEntity skip death saving and
 * report their death to lower the live count. A repeatable spawner calms itself and restarts its
 * cooldown after each spawn. A OneOff spawner stops updating after its first spawn and stores that
 * in WorldState.
 */
using System;
using UnityEngine;

public class infestation_spawner : MonoBehaviour
{
    public enum SpawnerState
    {
        Dormant,
        Alerted,
        Freaked
    }

    public SpawnerState State = SpawnerState.Dormant;

    public bool OneOff = false;

    public int SpawnsBeforeHardEnemies = 3;

    public float HardEnemyChance = .5f;
    public GameObject[] enemyToSpawn, HardEnemiesToSpawn;
	private int spawnedSoFar;

    public int MaxConcurrentEnemies = 2;
	private int CurrentConcurrentEnemies;
    public float TimeBetweenSpawns = 2;
	public Vector3 placeToSpawn;
	public ParticleSystem particleToPlay;
	public string idleAnimation, openAnimation, alertedAnimation;
	public bool spawnInDefault;
    private bool triggered;
    private float SpawnCooldown;
    private LightSensitivity lightSensitivity;
    private string id;
    private EnemySoundEmitter Sound;

    void Load()
    {
        bool state;
        // A stored true means this OneOff spawner already fired. It jumps to the end of the open
        // animation and sets triggered, so Update exits at once.
        if (OneOff && WorldState.Instance.GetBoolState(id, out state) && state)
        {
            animation[openAnimation].normalizedTime = 1;
            animation.Play(openAnimation);
            triggered = true;
        }
    }

    void Save()
    {
        if (OneOff)
            WorldState.Instance.SaveBoolState(id, true);
    }

    void Awake () {

        lightSensitivity = GetComponent<LightSensitivity>();
        Sound = GetComponentInChildren<EnemySoundEmitter>();
        State = SpawnerState.Dormant;
        id = utils.Id(gameObject, "infestation_spawner", "spawned");
	}
	
	void Start ()
    {
        // Adds itself to the HealingScavengers list of the PathManager found under the main
        // camera's parent.
        PathManager pathData = Camera.main.transform.parent.GetComponentInChildren<PathManager>(); 
        pathData.HealingScavengers.Add(gameObject);
        if (spawnInDefault) {
            // Uses the spawner's own x and y with z forced to 0.
            placeToSpawn = new Vector3(transform.position.x, transform.position.y, 0f);

        }
        Load();
        if(Sound)
            Sound.PlaySound(DMEnemySound.Idle, true);
	}
	
	void Update ()
    {
        // Only OneOff spawners go idle for good. Repeatable ones keep running after triggering.
        if (triggered && OneOff)
            return;

	    // make sure enough time has passed
        if (SpawnCooldown > 0)
            SpawnCooldown -= Time.deltaTime;

        // do annoyance first
        var wasAngry = State == SpawnerState.Freaked;
        // These checks run in order, so later ones override earlier ones. For example, annoyance
        // 0.5 without freak-out gives Alerted, and freak-out always wins.
        if (lightSensitivity.annoyanceLevel <= 0)
        {
            State = SpawnerState.Dormant;
        }
        if (lightSensitivity.annoyanceLevel > 0)
        {
            State = SpawnerState.Alerted;
        }
        if (lightSensitivity.IsFreakedOut())
        {
            State = SpawnerState.Freaked;
        }

        // The cooldown starts at 0, so the first freak-out spawns immediately.
        if (State == SpawnerState.Freaked && SpawnCooldown <= 0)
        {
            Spawn();
        }
        // Sounds change only on entering or leaving Freaked.
        if (!wasAngry && State == SpawnerState.Freaked)
        {
            if (Sound != null) Sound.PlaySound(DMEnemySound.Angry, true);
        }
        else if (wasAngry && State != SpawnerState.Freaked)
        {
            if (Sound != null) Sound.PlaySound(DMEnemySound.Idle, true);
        }
        Animate();
	}

    void Animate()
    {
        var anim = string.Empty;
        switch (State)
        {
            case SpawnerState.Dormant:
                anim = idleAnimation;
                break;
            case SpawnerState.Alerted:
                anim = alertedAnimation;
                break;
            case SpawnerState.Freaked:
                anim = openAnimation;
                break;
        }

        // An empty name for the current state stops all animation instead of playing.
        if (!string.IsNullOrEmpty(anim))
        {
            animation.Play(anim);
        }
        else
            animation.Stop();
    }

    void Spawn()
    {
		// The cap check comes before the particles and sound, so a capped spawner stays silent.
		// Only spawns carrying deathBehaviourEntity ever lower the count.
		if(CurrentConcurrentEnemies >= MaxConcurrentEnemies) {
			return;	
		}
		
        if (particleToPlay != null) {
            particleToPlay.Play();
        }
        if (Sound != null)
        {
            Sound.PlaySound(DMEnemySound.Attack);
        }

        var spawned = (GameObject)GameObject.Instantiate(ReturnEnemy(SelectList(enemyToSpawn, HardEnemiesToSpawn, HardEnemyChance)), placeToSpawn, Quaternion.identity);
		spawnedSoFar++;
		CurrentConcurrentEnemies ++;
			if(spawned.GetComponent<deathBehaviourEntity>()){
				spawned.GetComponent<deathBehaviourEntity>().SaveDeath = false;
				spawned.GetComponent<DamageableEntity>().Died += SpawnDied;
			}

        if (!OneOff)
        {
            // Resetting annoyance forces the spawner to be freaked again before the next spawn, on
            // top of the cooldown.
            lightSensitivity.annoyanceLevel = 0; // calm back down 
            State = SpawnerState.Dormant;
            SpawnCooldown = TimeBetweenSpawns;
        }
        // Set for every spawn, but only a OneOff spawner acts on it, in Update and in Save.
        triggered = true;
        Save();
    }

    void SpawnDied(StatusEffect effects, bool explosive, DamageType type)
    {
        CurrentConcurrentEnemies--;
    }

    GameObject[] SelectList(GameObject[] one, GameObject[] two, float chance)
    {
        // With the default of 3, spawns one to three use the first list. From the fourth spawn on,
        // each spawn rolls.
        if (spawnedSoFar < SpawnsBeforeHardEnemies)
            return one;
        
        var roll = UnityEngine.Random.value;
        // chance is the probability of picking the hard list. With 0.5, a roll of 0.3 picks the
        // hard list.
        if (roll < chance)
        {
            return two;
        }
        return one;
    }

	GameObject ReturnEnemy(GameObject[] theList){

		// The integer Range excludes its max, so the index runs from 0 to Length minus 1. The list
		// is expected to be non-empty.
		return theList[(UnityEngine.Random.Range(0, theList.Length))];
	}
}
