/*
 * Shared base for typed sound emitters. A subclass supplies ClipLib, with one row of clips per
 * enum value, plus its channel and enum names, and sounds are then requested by enum value.
 * One-shots go to AudioEngine.EmitAudio. Loops play on this object's AudioSource, which Start
 * registers with AudioEngine and OnDestroy unregisters. Update tracks the distance to the player,
 * found by tag at Start or set by onPlayerStarting. One-shots beyond MaxPlayDistance are dropped,
 * and loops beyond it are stopped. PlaySound can run Start early, so bStarted limits
 * initialisation to one pass.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public abstract class SoundEmitterBase : MonoBehaviour, ISoundEmitter
{
    protected virtual void Awake()
    {
        audio.Stop();

        // For example, maxDistance 20 gives 25 and maxDistance 100 gives 118. The 1.25x term is
        // the smaller one up to a maxDistance of 72.
        MaxPlayDistance = Mathf.Min(audio.maxDistance * 1.25f, audio.maxDistance + 18f);
        Channel = GetAudioChannel();
    }

    protected virtual void Start()
    {
        if (bStarted)
            return;

        InitClipLib();

        GameObject pl = GameObject.FindGameObjectWithTag("thePlayer");
        if (pl != null)
        {
            ThePlayer = pl.transform;
        }

        AudioEngine.AddStaticAudioSource(audio, Channel);

        bStarted = true;
    }

    /// <summary>
    /// Only a started emitter has registered its source.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (bStarted)
            AudioEngine.RemoveStaticAudioSource(audio);
    }

    protected void OnEnable()
    {
        events_manager.onPlayerStarting += OnPlayerStarting;
    }

    protected void OnDisable()
    {
        events_manager.onPlayerStarting -= OnPlayerStarting;
    }

    protected void OnPlayerStarting(GameObject player)
    {
        ThePlayer = player.transform;
    }

    public abstract void InitClipLib();
    public abstract AudioChannel GetAudioChannel();
    protected abstract string GetClipTypeName(int index);

    protected void PlaySound<T>(T sound) where T : System.IConvertible
    {
        PlaySound(sound, false);
    }

    protected void PlaySound<T>(T sound, bool loop) where T : System.IConvertible
    {
        StartIfNotStarted();

        // The enum's integer value is the ClipLib row. A value past the last row is ignored
        // without a warning.
        var index = (int)Convert.ChangeType(sound, typeof(int));
        if (index >= ClipLib.Length)
            return;

        var clips = ClipLib[index];
        
        // An unassigned or empty row is logged once per row per emitter through EmptySoundWarned,
        // then skipped every time.
        if (clips == null || clips.Length == 0)
        {
            if (!EmptySoundWarned.Contains(index))
            {
                Debug.LogWarning(string.Format("PlaySound: No sounds recieved in list (Object \"{0}\") (Parent \"{1}\") (EmitterType \"{2}\") (ClipIndex \"{3}\")", gameObject.name, transform.parent != null ? transform.parent.gameObject.name : "null", this.ToString(), GetClipTypeName(index)));
                EmptySoundWarned.Add(index);
            }

            return;
        }

        if (loop)
            emitLoop(clips);
        else
            emitSound(clips);
    }

    protected void PlaySound<T>(T sound, Vector3 position, float volume, int priority) where T : System.IConvertible
    {
        StartIfNotStarted();
        
        var index = (int)Convert.ChangeType(sound, typeof(int));
        if (index >= ClipLib.Length)
            return;

        var clips = ClipLib[index];
        
        if (clips == null || clips.Length == 0)
        {
            if (!EmptySoundWarned.Contains(index))
            {
                Debug.LogWarning(string.Format("PlaySound: No sounds recieved in list (Object \"{0}\") (Parent \"{1}\") (EmitterType \"{2}\") (ClipIndex \"{3}\")", gameObject.name, transform.parent != null ? transform.parent.gameObject.name : "null", this.ToString(), GetClipTypeName(index)));
                EmptySoundWarned.Add(index);
            }

            return;
        }

        emitSoundAtPoint(clips, position, volume, priority);
    }

    /// <summary>
    /// Covers only loops on this object's AudioSource; one-shots go through AudioEngine.
    /// </summary>
    public bool IsAnyLoopedSoundPlaying()
    {
        return audio.isPlaying;
    }

    public void StopLoopedSounds()
    {
        // Clearing the flag stops Update from restarting the loop when the player comes back in
        // range.
        WantsLoopedPlayed = false;
        audio.Stop();
    }

    private void emitSound(AudioClip[] clips)
    {
        // Uses the distance that Update last measured, which starts at 100. A one-shot requested
        // before any Update has seen a player is therefore dropped unless MaxPlayDistance is at
        // least 100.
        if (Distance > MaxPlayDistance)
            return;
        
        AudioEngine.EmitAudio(transform.position, Channel, audio.volume, clips[UnityEngine.Random.Range(0, clips.Length)], false, 128);
    }

    private void emitSoundAtPoint(AudioClip[] clips, Vector3 position, float volume, int priority)
    {
        // Vector2 drops z, so only x and y count here, unlike the 3D distance that Update uses.
        if (ThePlayer != null && Vector2.Distance(ThePlayer.transform.position, position) <= MaxPlayDistance)
            AudioEngine.EmitAudio(position, Channel, volume, clips[UnityEngine.Random.Range(0, clips.Length)], false, priority);
    }

    private void emitLoop(AudioClip[] clips)
    {
        WantsLoopedPlayed = true;

        // Stopping first restarts the loop with the newly picked random clip. Out of range the
        // loop is only set up; Update starts it once the player is near.
        audio.Stop();
        audio.clip = clips[UnityEngine.Random.Range(0, clips.Length)];
        audio.loop = true;
        if (Distance <= MaxPlayDistance)
            audio.Play();
    }

    private void Update()
    {
        if (Game.IsAudioPaused())
            return;

        if (ThePlayer == null)
            return;

        // Distance is refreshed even when no loop is wanted, because emitSound reads it.
        Distance = Vector3.Distance(transform.position, ThePlayer.position);

        if (!WantsLoopedPlayed)
            return;

        // Because WantsLoopedPlayed starts true, a source already set to loop with a clip is
        // started and stopped by range here before any PlaySound call.
        if (!audio.loop || audio.clip == null)
            return;

        bool bPlaying = audio.isPlaying;

        if(bPlaying && Distance > MaxPlayDistance)
        {
            audio.Stop();
        }
        else if(!bPlaying && Distance <= MaxPlayDistance)
        {
            audio.Play();
        }
    }

    private void StartIfNotStarted()
    {
        if (!bStarted)
            Start();
    }

    private bool WantsLoopedPlayed = true;

    private float Distance = 100f;

    private HashSet<int> EmptySoundWarned = new HashSet<int>();

    protected AudioClip[][] ClipLib = null;

    private AudioChannel Channel = AudioChannel.Level;

    private Transform ThePlayer;
    private float MaxPlayDistance = 0;

    private bool bStarted = false;
}
