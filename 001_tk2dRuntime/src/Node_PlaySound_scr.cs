/*
 * On the node event chosen by PlayOn, rolls against ChanceToPlay. If the roll passes, it schedules
 * one random clip from Clip plus Clips to be emitted at this position after StartDelay seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Dark Matter/Nodes/Play Sound")]
public class Node_PlaySound_scr : ObjectActionNode {
	public AudioClip Clip;
	public AudioClip[] Clips;
	private List<AudioClip> ClipLib = new List<AudioClip>();
	
	public float StartDelay = 0;
	
	public AudioChannel Channel = AudioChannel.Invalid;
	
	public bool AllowOtherAsChannel = false;
	
	[Range(0, 1)]
	public float Volume = 1;
	
	[Range(0, 1)]
	public float ChanceToPlay = 1;
	
	public NodeListenerTypes PlayOn;

	public override void EnableNode() {
		if(PlayOn != NodeListenerTypes.onActivation && PlayOn != NodeListenerTypes.onActivationOrDeactivation)
			return;

		// A roll above the chance skips the sound. With ChanceToPlay 0.25, a roll of 0.6 is
		// skipped and a roll of 0.2 plays; with ChanceToPlay 1, every roll passes.
		if(Random.Range(0f, 1f) > ChanceToPlay)
			return;

		// Each passing event schedules its own call, so two events within StartDelay give two
		// sounds.
		Invoke("PlaySound", StartDelay);
	}
	
	public override void DisableNode() {
		if(PlayOn != NodeListenerTypes.onDeactivation && PlayOn != NodeListenerTypes.onActivationOrDeactivation)
			return;
		
		if(Random.Range(0f, 1f) > ChanceToPlay)
			return;

		Invoke("PlaySound", StartDelay);
	}
	
	public override void BreakNode() {
		if(PlayOn != NodeListenerTypes.onBroken)
			return;
		
		if(Random.Range(0f, 1f) > ChanceToPlay)
			return;

		Invoke("PlaySound", StartDelay);
	}

	public override void EnableInstant() {
	}
	
	public override void DisableInstant() {
	}
	
	public override void Awaking() {
		// Clip is always added first, even when unassigned. Clip plus two Clips gives three
		// entries, picked by Random.Range(0, 3).
		ClipLib.Add(Clip);
	    Clips.ToList().ForEach(x=>ClipLib.Add(x));
		if(Channel == AudioChannel.Invalid && !AllowOtherAsChannel)
			Debug.LogWarning(string.Format("Node_PlaySound doesn't have valid channel set. Please set to Level for passive sounds (ex. background rumble) or Effect for active sounds (ex. door opening) (Object: \"{0}\") (Parent: \"{1}\")", gameObject.name, transform.parent != null ? transform.parent.gameObject.name : "null"));
	}

	public override void Starting() {
	}
	
	private void PlaySound()
	{
		AudioEngine.EmitAudio(transform.position, Channel, Volume, ClipLib[Random.Range(0, ClipLib.Count)], false, 128);
	}
}
