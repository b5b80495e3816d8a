/*
 * Flies straight at a point 1.5 units above the object tagged thePlayer, at speed units per
 * second. Within distance of a point 1 unit above the player, it deals Energy damage to the
 * player's first child DamageablePart and deactivates itself.
 */
using UnityEngine;

public class Orb : MonoBehaviour {
	
	GameObject player;
	public float speed = 1.0f;
	public float distance = 2.0f;
	public float damage = 30.0f;
	
	void Start () {
		player = GameObject.FindGameObjectWithTag( "thePlayer" );
	}
	
	void Update () {
		Vector3 heading = ( player.transform.position + new Vector3( 0.0f, 1.5f, 0.0f ) ) - transform.position;
		heading.Normalize();
		transform.position += heading * speed * Time.deltaTime;
		
		
		if ( Vector3.Distance( player.transform.position + new Vector3( 0.0f, 1.0f, 0.0f) , transform.position ) < distance ) { 
			DamageablePart part = player.GetComponentInChildren<DamageablePart>();
			part.TakeDamage( damage , true , DamageType.Energy );
			gameObject.SetActive( false );
		}
	}
}
