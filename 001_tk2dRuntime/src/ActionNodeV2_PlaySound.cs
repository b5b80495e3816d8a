/*
 * Plays a random clip from Clips at this object's position after StartDelay, rolling ChanceToPlay
 * on each enable, normal or instant.
 */
using UnityEngine;

public class ActionNodeV2_PlaySound : ActionNodeV2
{
    public AudioClip[] Clips;
    public float StartDelay;
    public NodeListenerTypes PlayOn;
    public AudioChannel Channel;
    public bool AllowOtherAsChannel;
    [Range(0, 1)]
    public float Volume = 1f;
    [Range(0, 1)]
    public float ChanceToPlay = 1f;

    void Awake()
    {
        // Only a warning is logged; the channel setting is left unchanged.
        if (Channel == AudioChannel.Null && !AllowOtherAsChannel)
        {
            Debug.LogWarning(string.Format("Node_PlaySound doesn't have valid channel set. Please set to Level for passive sounds (ex. background rumble) or Effect for active sounds (ex. door opening) (Object: \"{0}\") (Parent: \"{1}\")",
                gameObject.name, transform.parent != null ? transform.parent.gameObject.name : "null"));
        }
    }

    public override void EnableInstant()
    {
        // The float Random.Range includes both ends, so ChanceToPlay 1 always plays and 0.25 plays
        // about a quarter of the time.
        if (Random.Range(0, 1f) <= ChanceToPlay)
        {
            Invoke("PlaySound", StartDelay);
        }
    }

    public override void EnableNormal()
    {
        if (Random.Range(0, 1f) <= ChanceToPlay)
        {
            Invoke("PlaySound", StartDelay);
        }
    }

    void PlaySound()
    {
        // The position is read when the sound fires, after the delay, and Clips must not be empty.
        AudioEngine.EmitAudio(transform.position, Channel, Volume, Clips[Random.Range(0, Clips.Length)], false, 128);
    }
}
