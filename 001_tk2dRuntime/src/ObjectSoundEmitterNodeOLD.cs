/*
 * A node that plays Clip at its own position: at Start when StartOnAction is false, otherwise when
 * EnableNode runs. DisableNode plays AltClip if one is set and StartOnAction is on. Awaking logs a
 * replacement warning, and the break and instant transitions do nothing.
 */
using System;
using UnityEngine;

public class ObjectSoundEmitterNodeOLD : ObjectActionNode
{
	public AudioClip Clip;
	public AudioClip AltClip;
	public bool SingleShot = false;
	public AudioChannel channel;
	
	public bool StartOnAction = true;
	[Range(0f, 1f)] public float Volume = 1f;
	
	void Start () 
	{
		if(!StartOnAction)
			AudioEngine.EmitAudio(transform.position, channel, Volume, Clip);
		
	}
	
	public override void EnableNode ()
	{
		if(StartOnAction)
			AudioEngine.EmitAudio(transform.position, channel, Volume, Clip);
	}
	
	public override void DisableNode()
	{
        // With StartOnAction off, disabling plays nothing, since Clip already played at Start.
        if (AltClip != null && StartOnAction)
            AudioEngine.EmitAudio(transform.position, channel, Volume, AltClip);
	}

	public override void BreakNode ()
	{
	}
	
	public override void Awaking ()
	{	
        Debug.LogWarning(string.Format("ObjectSoundEmitterNodeOLD exists. Replace with Node_PlaySound_scr. (Object: \"{0}\") (Parent: \"{1}\")", gameObject.name, transform.parent != null ? transform.parent.gameObject.name : "null"));
	}
	
	public override void DisableInstant()
	{
	}
	
	public override void EnableInstant()
	{
	}
	
	public override void Starting()
	{
		Debug.Log("Starting");
	}
}
