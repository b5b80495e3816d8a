/*
 * Plays Clip once at this object's position, either at Start or, when EmitOnAction is set, each
 * time the object is activated. Awake logs a warning naming the object and its parent.
 */
using UnityEngine;

public class GeneralPurposeSoundEmitter : DMObjectAction
{
	public AudioChannel Channel;
	public AudioClip Clip;
	public bool Loop;
	public bool EmitOnAction;
	public float Volume = 1f;
	
    private void Awake()
    {
        Debug.LogWarning(string.Format("GeneralPurposeSoundEmitter exists. Replace with LoopedLevelSound or Node_PlaySound_scr. (Object: \"{0}\") (Parent: \"{1}\")", gameObject.name, transform.parent != null ? transform.parent.gameObject.name : "null"));
    }

	private void Start()
	{
		if(!EmitOnAction)
			AudioEngine.EmitAudio(transform.position, Channel, Volume, Clip, Loop);
	}
	
	public override void activateThis (bool beenHit)
	{
        base.activateThis(beenHit);
		if(EmitOnAction)
			AudioEngine.EmitAudio(transform.position, Channel, Volume, Clip, Loop);
	}
}
