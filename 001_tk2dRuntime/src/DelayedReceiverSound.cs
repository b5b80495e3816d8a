/*
 * Plays a looping random clip from Clips on a static AudioEngine source while this object's
 * delayed action runs, and stops it when the action finishes or the component is disabled. Events
 * for other objects are ignored. If the action finishes short of its maximum, one random
 * FailureClips sound is emitted at this position.
 */
using UnityEngine;

[RequireComponent(typeof(DMObjectDelayedReceiver))]
public class DelayedReceiverSound : MonoBehaviour {
	public AudioChannel Channel = AudioChannel.Effect;
	[Range(0, 1)]
	public float Volume = 1;
	
	public AudioClip[] Clips;
	
	public AudioClip[] FailureClips;

	private AudioSource audioUseThisOne;
	
	void OnEnable(){
		events_manager.OnDelayedObjectActionStarted += OnDelayedObjectActionStarted;
		events_manager.OnDelayedObjectActionFinished += OnDelayedObjectActionFinished;
	}
	
	void OnDisable(){
		events_manager.OnDelayedObjectActionStarted -= OnDelayedObjectActionStarted;
		events_manager.OnDelayedObjectActionFinished -= OnDelayedObjectActionFinished;
		KillAudio();
	}
	
	void OnDelayedObjectActionStarted(GameObject obj, string message, float curValue, float maxValue){
		if(obj != gameObject)
			return;
		
		audioUseThisOne = AudioEngine.StaticAudioSource(Channel, Volume);
		audioUseThisOne.clip = Clips[Random.Range(0, Clips.Length)];
		audioUseThisOne.loop = true;
		audioUseThisOne.Play();
	}
	
	void OnDelayedObjectActionFinished(GameObject obj, string message, float curValue, float maxValue){
		if(obj != gameObject)
			return;
		
		KillAudio();
		
		// For example, curValue 3 with maxValue 5 counts as a failure, while 5 of 5 plays nothing.
		if(FailureClips.Length > 0 && curValue < maxValue){
			AudioEngine.EmitAudio(transform.position, Channel, Volume, FailureClips[Random.Range(0, FailureClips.Length)], false, 128);
		}
	}

	private void KillAudio()
	{
		if (audioUseThisOne != null)
		{
			audioUseThisOne.Stop();
			AudioEngine.RemoveStaticAudioSource(audioUseThisOne);
		}

		// Clearing the reference makes a second KillAudio call do nothing, such as OnDisable
		// running after the action has finished.
		audioUseThisOne = null;
	}
}
