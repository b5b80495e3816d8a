/*
 * Ice hazard that tilts itself by a random angle up to 30 degrees on start and shows a random
 * subset of its shards, growing each by tween. Like the other hazards, it deactivates after
 * damaging a damageable part.
 */
using UnityEngine;

public class Ice : MonoBehaviour {

    public float Damage;

    public float maxGrowthTime;
    public float crystalChance;
    public Transform[] shards;

    void Start() {

        transform.Rotate(0f, 0f, Random.Range(-30f, 30f), Space.Self);

        foreach (Transform shard in shards) {

            // A shard stays visible with probability 1 minus crystalChance. Visible shards run a
            // scale tween against a zero target with the Backwards flag, over a random time
            // between half of maxGrowthTime and all of it.
            if (Random.value > crystalChance) {
                TweenEngine.Tween(TweenType.Scale, shard.gameObject, Vector3.zero, Random.Range(maxGrowthTime * 0.5f, maxGrowthTime), TweenEaseType.OutExpo, TweenFlags.RelativeToParent | TweenFlags.Backwards);
            }
            else {
                shard.gameObject.SetActive(false);
            }
        }
    }

	void OnTriggerEnter(Collider other)
	{
        DamageablePart entity = other.transform.GetComponent<DamageablePart>();
        if (other.tag == "thePlayer")
        {
            entity = other.transform.GetComponentInChildren<DamageablePart>();
        }
        if(entity != null)
		{
            entity.TakeDamage(Damage, false, DamageType.Ice);

			gameObject.SetActive(false);
		}
	}
}
