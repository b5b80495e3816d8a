using UnityEngine;


/// <summary>
/// Behemoth sounds.
/// </summary>
public class BehemothSounds : MonoBehaviour {	
	public EnemySoundEmitter Sound;
	
	/// <summary>
	/// The handler is subscribed in Awake so a death before Start is still caught. This throws if
	/// there is no DamageableEntity.
	/// </summary>
	void Awake(){
		DamageableEntity entity = this.GetComponent<DamageableEntity>();
		entity.Died += OnDied;
	}
	
	void Start () {
		// The idle sound plays as a loop until death.
		Sound.PlaySound(DMEnemySound.Idle, true);
	}
	
	void OnDied (StatusEffect effects, bool explosive, DamageType type)
	{	
		// Stop all sounds if enemy is dying	
		Sound.StopLoopedSounds();
	}
}
