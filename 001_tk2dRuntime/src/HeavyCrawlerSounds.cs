/*
 * Plays the heavy crawler's sounds. It starts the idle sound in Start and plays a damage or
 * resisted-damage sound on each hit, depending on HeavyCrawlerContext.Shielded. On death it plays
 * the death sound and stops looped sounds.
 */
using UnityEngine;

public class HeavyCrawlerSounds : MonoBehaviour
{
	public EnemySoundEmitter Sound;
	
	HeavyCrawlerContext context;
	DamageableEntity ent;
	
	void Awake()
	{
		context = GetComponent<HeavyCrawlerContext>();
		ent = GetComponent<DamageableEntity>();
		ent.ReceivedDamage += OnReceivedDamage;
		ent.Died += OnDied;
	}
	
	void Start()
	{
		Sound.PlaySound(DMEnemySound.Idle, true);	
	}
	
	void OnReceivedDamage( bool CausesRecoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff) 
	{
		// Debuff damage sounds are throttled by the entity's sound cooldown, while direct hits
		// always play a sound.
		if( isDebuff ) {
			if( !ent.CanPlayDebuffDamageSound() ) {
				return;
			}
	
			ent.ResetDebuffDamageSoundCooldown();
		}
		if(context.Shielded)
			Sound.PlaySound(DMEnemySound.DamageResisted);
		else
			Sound.PlaySound(DMEnemySound.Damage);
	}
	
	void OnDied( StatusEffect effects, bool explosive, DamageType type ) 
	{
		Sound.PlaySound(DMEnemySound.Die);
		Sound.StopLoopedSounds();
	}
}
