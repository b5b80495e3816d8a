/*
 * Acid hazard that picks a random drip rate, start delay and scale each time it is enabled. While
 * its up axis points downward it spawns short-lived drip objects. It deactivates itself after
 * LifeTime seconds, or on first contact with a damageable part after damaging it as acid.
 */
using UnityEngine;
using System.Collections;

public class Acid : MonoBehaviour {

    public int Damage;
    public float DripLifeTime = 5f;

    public GameObject Drip;
    public float DripMinFrequency;
    public float DripMaxFrequency;
    public float DripMinStartOffset;
    public float DripMaxStartOffset;

    private float dripFrequency;
    private float dripStartOffset;

    private float timeBetweenDrips;
    private float nextDripTime;

    public float LifeTime = 20f;

    public Vector3 resizePercentages;

    private void OnEnable() {
        dripFrequency = Random.Range(DripMinFrequency, DripMaxFrequency);
        dripStartOffset = Random.Range(DripMinStartOffset, DripMaxStartOffset);
        // Frequency is in drips per second, so its reciprocal is the gap in seconds; for example,
        // 4 drips per second gives 0.25 s between drips.
        timeBetweenDrips = 1 / dripFrequency;
        nextDripTime = Time.time + timeBetweenDrips + dripStartOffset;
        // Each axis is multiplied by a random factor within plus or minus its percentage, so an x
        // of 0.2 gives 0.8 to 1.2 times the current x scale. The current scale is the base, so
        // each re-enable compounds the change.
        transform.localScale = new Vector3(transform.localScale.x * (1 + Random.Range(-resizePercentages.x, resizePercentages.x))
            , transform.localScale.y * (1 + Random.Range(-resizePercentages.y, resizePercentages.y))
            , transform.localScale.z * (1 + Random.Range(-resizePercentages.z, resizePercentages.z)));
        StartCoroutine(Disable());
    }

    IEnumerator Disable() {
        yield return new WaitForSeconds(LifeTime);
        gameObject.SetActive(false);
    }

    void Update() {
        // The dot product is positive only when the up vector has a downward component, that is,
        // when the object is turned more than 90 degrees from upright.
        if (Vector3.Dot(Vector3.down, transform.up) > 0 && Time.time > nextDripTime) {
            nextDripTime = Time.time + timeBetweenDrips;
            if (Drip != null) {
                GameObject newDrip = Instantiate(Drip, transform.position, Quaternion.identity) as GameObject;
                Destroy(newDrip, DripLifeTime);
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
            entity.TakeDamage(Damage, false, DamageType.Acid);

			gameObject.SetActive(false);
		}
	}
}
