/*
 * Spawns one randomly chosen prefab on each enable, normal or instant, with no cooldown or limit,
 * and reports it through SpawnedGO. ReturnSpawnGO picks the prefab and ReturnSpawnPos the
 * position.
 */
using UnityEngine;

public class ActionNodeV2_InstantiateGO : ActionNodeV2
{
    public delegate void SpawnedGODelegate(GameObject g);

    public event SpawnedGODelegate SpawnedGO;
    public GameObject[] StandardList;
    public GameObject[] SpecialList;
    public float ChanceOfSpecialSpawn;
    public Vector3 SpawnPosition;
    public bool RelativeSpawnPosition;
    /// <summary>
    /// When this is set, each prefab must have deathBehaviourEntity and DMObjectAccess components.
    /// </summary>
    public bool IsEnemySpawner;

    public override void EnableNormal()
    {
        GameObject g = (GameObject)Instantiate(ReturnSpawnGO(),ReturnSpawnPos(),Quaternion.identity);
        // Enemy spawns are set up whether or not anyone is subscribed; the event fires only when
        // someone is.
        if (IsEnemySpawner)
        {
            g.GetComponent<deathBehaviourEntity>().SaveDeath = false;
            g.GetComponent<DMObjectAccess>().InteractiveSet(true, true);
        }
        if (SpawnedGO != null)
        {
            SpawnedGO(g);
        }
    }

    public override void EnableInstant()
    {
        GameObject g = (GameObject)Instantiate(ReturnSpawnGO(), ReturnSpawnPos(), Quaternion.identity);
        if (IsEnemySpawner)
        {
            g.GetComponent<deathBehaviourEntity>().SaveDeath = false;
            g.GetComponent<DMObjectAccess>().InteractiveSet(true, true);
        }
        if (SpawnedGO != null)
        {
            SpawnedGO(g);
        }
    }

    Vector3 ReturnSpawnPos()
    {
        if (!RelativeSpawnPosition)
        {
            return SpawnPosition;
        }
        else
        {
            // Relative mode adds the offset to the node's current position: a node at (2,0,0) with
            // offset (0,1,0) spawns at (2,1,0).
            return transform.position + SpawnPosition;
        }
    }

    GameObject ReturnSpawnGO()
    {
        // With a chance of 0 the standard list is always used; the integer Random.Range excludes
        // its upper bound, so the chosen list must hold at least one prefab.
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
