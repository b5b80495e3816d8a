/*
 * Spawns enemies from prefab lists on a cooldown while its action state has it enabled, and caps
 * both the total spawned and the number alive at once. Update polls the clock, CheckSpawns applies
 * every gate, and DoSpawn creates and registers the enemy. The enemy's Died event feeds back
 * through RemoveGO, so a death can free a slot. CurrentSpawns and SpawnedSoFar are the shared
 * counters, and only a successful spawn pushes NextSpawn forward.
 */
using UnityEngine;

public class ActionNodeV2_EnemySpawner : ActionNodeV2
{
    /// <summary>
    /// Zero means no total limit; a value of 3 allows three enemies over the node's life, because
    /// SpawnedSoFar never goes down when they die.
    /// </summary>
    public int MaximumSpawns;
    public int MaximumConcurrentSpawns = 1;
    public int SpawnActionStateNumber = 2;
    public float CoolDown = 5f;
    int CurrentSpawns;
    int SpawnedSoFar;
    bool currentlyActive;
    float NextSpawn;

    public GameObject[] StandardList;
    public GameObject[] SpecialList;
    public float ChanceOfSpecialSpawn;
    public Vector3 SpawnPosition;
    public bool RelativeSpawnPosition;

    // Use this for initialization
    void Awake()
    {
        // The first spawn always waits a full CoolDown after Awake, so enabling straight away with
        // CoolDown 5 spawns nothing for five seconds.
        NextSpawn = Time.time + CoolDown;
    }

    void AddGO(GameObject g)
    {
        CurrentSpawns++;
        SpawnedSoFar++;
        // This subscription is what lets a death lower CurrentSpawns, so every spawned prefab must
        // carry a DamageableEntity.
        g.GetComponent<DamageableEntity>().Died += RemoveGO;
    }

    void RemoveGO(StatusEffect effects, bool explosive, DamageType type)
    {
        // Deaths are subtracted even while disabled, so CurrentSpawns matches the real alive
        // count after re-enabling.
        if (CurrentSpawns > 0)
        {
            CurrentSpawns--;
            CheckSpawns();
        }
    }

    void CheckSpawns()
    {
        if (currentlyActive)
        {
            if (Time.time > NextSpawn)
            {
                if (SpawnedSoFar < MaximumSpawns || MaximumSpawns == 0)
                {
                    // With MaximumConcurrentSpawns 1 and one enemy alive this blocks; once the
                    // cooldown has passed, the replacement appears when RemoveGO runs on that
                    // enemy's death, or on the next Update poll.
                    if (CurrentSpawns < MaximumConcurrentSpawns || MaximumConcurrentSpawns == 0)
                    {
                        DoSpawn();
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > NextSpawn)
        {
            CheckSpawns();
        }
    }

    void DoSpawn()
    {
        GameObject g = (GameObject)Instantiate(ReturnSpawnGO(),ReturnSpawnPos(),Quaternion.identity);
        if (g != null)
        {
            g.GetComponent<deathBehaviourEntity>().SaveDeath = false;
            g.GetComponent<DMObjectAccess>().InteractiveSet(true, true);
            AddGO(g);
            NextSpawn = Time.time + CoolDown;
        }
    }

    public override void EnableInstant()
    {
        currentlyActive = true;
        CheckSpawns();
    }

    public override void EnableNormal()
    {
        currentlyActive = true;
        CheckSpawns();
    }

    public override void DisableInstant()
    {
        currentlyActive = false;
    }

    public override void DisableNormal()
    {
        currentlyActive = false;
    }

    Vector3 ReturnSpawnPos()
    {
        if (!RelativeSpawnPosition)
        {
            return SpawnPosition;
        }
        else
        {
            return transform.position + SpawnPosition;
        }
    }

    GameObject ReturnSpawnGO()
    {
        if (Random.value < ChanceOfSpecialSpawn)
        {
            return SpecialList[Random.Range(0, SpecialList.Length)];
        }
        else
        {
            return StandardList[Random.Range(0, StandardList.Length)];
        }
    }
}
