/*
 * Drives a spit projectile that turns each frame to face along its rigidbody velocity. On
 * collision it damages any DamageablePart it hit, looking in the player's children, and reports a
 * hit on any ImpactEntity. In either case it sticks to the hit object and switches off its physics
 * and collider. It then spawns an optional poison cloud, fades its particles toward the death
 * colour, and destroys itself after DeathTimeAfterImpact.
 */
using System.Collections;
using UnityEngine;

public class BigCousinSpit : MonoBehaviour
{
	public DamageType damageEffect;

	public ParticleSystem spitSystem;

	public GameObject smallPoisonCloud;

	public float damagePerHit;

	public float DeathTimeAfterImpact;

	public Color ParticleDeathColour;

	public float DeathColourTransitionTime;

	public float ParticleLifetimeImpact;

	public ParticleSystem[] parties;

	public Color theColour;

	public float residualDuration = 3f;

	private Transform tranny;

	private void Start()
	{
		tranny = base.transform;
		// Without a particle system, the mesh itself is the visible spit and gets tinted. With
		// one, the mesh is hidden.
		if (!spitSystem)
		{
			base.renderer.material.color = theColour;
			return;
		}
		GetComponent<MeshRenderer>().enabled = false;
	}

	private void Update()
	{
		tranny.rotation = Quaternion.LookRotation(base.rigidbody.velocity);
	}

	private void OnCollisionEnter(Collision theCollision)
	{
		DamageablePart part = theCollision.gameObject.GetComponent<DamageablePart>();
		if (theCollision.gameObject.tag == "thePlayer")
		{
			part = theCollision.gameObject.GetComponentInChildren<DamageablePart>();
		}
		if (part != null)
		{
			part.TakeDamage(damagePerHit, false, damageEffect);
			ParentAndDie(part.transform);
		}
		ImpactEntity impact = theCollision.gameObject.GetComponent<ImpactEntity>();
		if (impact != null)
		{
			events_manager.weaponHitHere(theCollision.contacts[0].point, theCollision.contacts[0].normal, base.transform.position, impact.entityType, DarkMatterEnums.AmmoEffects.Acid, DarkMatterEnums.AmmoTypes.Round, DarkMatterEnums.ImpactOrigins.acidsplash, false, null);
			ParentAndDie(impact.transform);
		}
	}

	private void instantiateCloud()
	{
		if (smallPoisonCloud != null)
		{
			UnityEngine.Object.Instantiate(smallPoisonCloud, base.transform.position, Quaternion.identity);
		}
	}

	private void ParentAndDie(Transform tgt)
	{
		instantiateCloud();
		// Parenting the spit and making it kinematic lets it ride along with the target while its
		// particles finish.
		tranny.parent = tgt;
		base.rigidbody.isKinematic = true;
		base.rigidbody.useGravity = false;
		// Turning off the collider keeps later collisions from rerunning this impact handling.
		base.collider.enabled = false;
		ParticleSystem[] array = parties;
		foreach (ParticleSystem particles in array)
		{
			particles.time = ParticleLifetimeImpact;
			StartCoroutine(ParticleColourFade(particles, DeathColourTransitionTime, ParticleDeathColour));
		}
		Invoke("DeathByDestruction", DeathTimeAfterImpact);
	}

	private IEnumerator ParticleColourFade(ParticleSystem particles, float time, Color endColour)
	{
		Color originalColour = particles.startColor;
		// The timer runs from 0 to 1 at 1/time per second. For example, a time of 0.5 adds 2 per
		// second, so the fade ends after about half a second.
		float timetick = 1f / time;
		float timer = 0f;
		while (timer < 1f)
		{
			timer += timetick * Time.deltaTime;
			particles.startColor = Color.Lerp(originalColour, endColour, timer);
			yield return null;
		}
	}

	private void DeathByDestruction()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
