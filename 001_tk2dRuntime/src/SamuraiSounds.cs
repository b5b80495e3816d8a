/*
 * Starts the samurai's looped idle enemy sound in Start and stops all looped sounds when the
 * DamageableEntity on the same object reports death, subscribed in Awake.
 */
using UnityEngine;

/// <summary>
/// Samurai sounds.
/// </summary>
public class SamuraiSounds : MonoBehaviour
{
	public EnemySoundEmitter Sound;
	private SamuraiContext context;
	
	void Awake ()
	{
		context = GetComponent< SamuraiContext >();
		DamageableEntity damageable = GetComponent< DamageableEntity >();
		damageable.Died += OnDied;
	}
	
	void Start ()
	{
		Sound.PlaySound( DMEnemySound.Idle, true );
	}
	
	private void OnDied( StatusEffect effects, bool explosive, DamageType type )
	{
		Sound.StopLoopedSounds();
	}
}
