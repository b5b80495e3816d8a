/*
 * Static physics helpers: switching a rigidbody between simulated with gravity and kinematic
 * without gravity, and killing damageable parts below a point.
 */
using UnityEngine;

public class utils_physics : MonoBehaviour {
	public static void EnableRigidBody(Rigidbody b, bool enabling)
	{
		b.isKinematic = !enabling;
		b.useGravity = enabling;
	}
	
	public static void ProcessInstakill(Transform origin, float height){
		// Sweeps a sphere of radius 0.3 straight down over height units; each object hit that has
		// a DamageablePart on itself or a child takes 50000 Door-type damage.
		RaycastHit[] hits = Physics.SphereCastAll(origin.position, 0.3f, Vector3.down, height);
		foreach(RaycastHit h in hits){
			if(h.transform.GetComponentInChildren<DamageablePart>()){
				h.transform.GetComponentInChildren<DamageablePart>().TakeDamage(50000, true, DamageType.Door);
			}
		}
	}
}
