/*
 * Logs a warning naming its GameObject on Awake; FireAudioClip accepts a sound and does nothing.
 */
using UnityEngine;

public class AnimationAudioMonitor : MonoBehaviour
{
    public SoundEmitter emitter;
    public CrawlerSounds crawlerSounds;

    void Awake()
    {
        Debug.LogWarning("Old AnimationAudioMonitor still exists on " + gameObject.name);
    }

    public void FireAudioClip( DMSound sound )
    {
    }

}
