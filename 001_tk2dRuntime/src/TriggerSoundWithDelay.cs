/*
 * Emits Clip once after SoundDelayTime seconds. With a TargetObject, the countdown waits until
 * that object's DMObjectReceiver fires.
 */
using UnityEngine;

public class TriggerSoundWithDelay : MonoBehaviour {
    public float SoundDelayTime;
	
	public AudioChannel Channel;
	
	public float Volume = 1f;
	
	public AudioClip Clip;
	
	public bool Loop;
	
	public GameObject TargetObject;
	
	bool counting = true;

	void Start () {

		if(TargetObject){
			counting = false;
		}
		
		// Without the extra 0.01, a zero delay would satisfy count <= 0 before counting starts,
		// firing a targeted sound before its receiver triggers.
		count = SoundDelayTime + 0.01f;
	
	}
	
	void OnEnable(){
		if(TargetObject != null){
			DMObjectReceiver receiver = TargetObject.GetComponent<DMObjectReceiver>();
			if(receiver != null){
				receiver.OnRecieverTriggered += ObjectTriggered;
			}
		}
	}
	void OnDisable(){
		if(TargetObject != null){
			DMObjectReceiver receiver = TargetObject.GetComponent<DMObjectReceiver>();
			if(receiver != null){
				receiver.OnRecieverTriggered -= ObjectTriggered;
			}
		}
	}
	
	void ObjectTriggered(){
		counting = true;
	}
	
	float count;
	bool fired;
	void Update () {
		if(counting)
			count -= Time.deltaTime;
		
		// fired limits this to one emission, so later receiver triggers change nothing.
		if(count <= 0 && !fired){
			fired = true;
			AudioEngine.EmitAudio(transform.position, Channel, Volume, Clip, Loop, 128);
		}
	
	}
}
