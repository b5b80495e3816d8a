/*
 * Emits one BouncySounds clip on the weapons channel whenever this object collides with an object
 * on layer 13.
 */
using UnityEngine;

public class GrenadeSoundEmitter_scr : MonoBehaviour {

	public AudioClip[] BouncySounds;

	void OnCollisionEnter(Collision coll){
		int HitWorld = 13;
		if (coll.gameObject.layer == HitWorld) AudioEngine.EmitAudio(transform.position, AudioChannel.Weapons, 1f, BouncySounds.Random(), false, 128);
	}
}
