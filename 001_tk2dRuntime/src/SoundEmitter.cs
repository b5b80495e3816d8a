/*
 * Plays sounds chosen by DMSound from clip arrays, one per kind, picking one clip at random on
 * each call. One-shots go through AudioEngine. Looped sounds play on this object's own
 * AudioSource, which Update stops when the player is beyond MaxPlayDistance and restarts when the
 * player is back in range. The AudioSource volume is the inspector volume times the overall
 * effects volume, refreshed on the effects option event. The player's transform comes from the
 * thePlayer tag at Start and from the player-starting event.
 */
using System;
using UnityEngine;

public class SoundEmitter : MonoBehaviour
{
    public AudioClip[] WeaponDraw;
    public AudioClip[] WeaponFire;
    public AudioClip[] WeaponDry;
    public AudioClip[] WeaponCock;
    public AudioClip[] WeaponReload;
    public AudioClip[] WeaponEmptyShell;

    public AudioClip[] Damage;

    public AudioClip[] Trauma_Force;
    public AudioClip[] Trauma_Gas;
    public AudioClip[] Trauma_Fall;

    public AudioClip[] Die;
    public AudioClip[] Idle;
    public AudioClip[] Persue;
    public AudioClip[] Angry;
    public AudioClip[] Hurt;
    public AudioClip[] Exploder_Inflate;
    public AudioClip[] Exploder_Explode;
    public AudioClip[] Impact_Metal;
    public AudioClip[] Impact_Flesh;
    public AudioClip[] Impact_Plastic;
    public AudioClip[] Step;

    public AudioClip[] Elevator_Start;
    public AudioClip[] Elevator_Loop;
    public AudioClip[] Elevator_Stop;
    public AudioClip[] Elevator_Bong;

    public AudioClip[] Starship_Ambient;
    public AudioClip[] Jump;
    public AudioClip[] None;

    public AudioClip[] Button_Normal;
    public AudioClip[] Button_Accept;
    public AudioClip[] Button_Deny;

    public AudioClip[] PreJump;

    public AudioClip[] Breathing;
    public AudioClip[] LedgeClimb;

    /// <summary>
    /// Indexed by (int)DMSound, so the order of arrays in Awake decides what each DMSound value
    /// plays.
    /// </summary>
    private AudioClip[][] ClipLib;

    private Transform ThePlayer;
    private float MaxPlayDistance;
    private float SoundVolume;

    /// <summary>
    /// Cleared by StopLoopedSounds and set again by emitLoop; while it is false, Update never
    /// restarts the loop.
    /// </summary>
    private bool WantsLoopedPlayed = true;

    public AudioChannel Channel;

    private void Awake()
    {
        ClipLib = new AudioClip[][] {
							WeaponDraw, WeaponFire, WeaponDry,
							WeaponCock, WeaponReload, WeaponEmptyShell,
							Damage, Trauma_Force, Trauma_Gas,
							Trauma_Fall, Die, Idle,
							Persue, Angry, Hurt,
							Exploder_Inflate, Exploder_Explode, Impact_Metal,
							Impact_Flesh, Impact_Plastic, Step,
							Elevator_Start, Elevator_Loop, Elevator_Stop,
							Elevator_Bong, Starship_Ambient, Jump,
							None, Button_Normal, Button_Accept,
							Button_Deny, PreJump, Breathing, LedgeClimb,
						};
        // The cull range is the smaller of 125% of maxDistance and maxDistance plus 18. A
        // maxDistance of 40 gives 50 and 100 gives 118; the two formulas meet at 72.
        MaxPlayDistance = Mathf.Min(audio.maxDistance * 1.25f, audio.maxDistance + 18f);
    }

    private void Start()
    {
        GameObject player = GameObject.FindGameObjectWithTag("thePlayer");
        if (player != null)
            ThePlayer = player.transform;

        // The inspector volume is kept so each option change scales from it, not from a value that
        // is already scaled.
        SoundVolume = audio.volume;
        UpdateVolume(0);
    }

    void UpdateVolume(float oldVol)
    {
        audio.volume = SoundVolume * SoundShared.GetOverallEffectsVolume();
    }

    void OnEnable()
    {
        events_manager.EffectsVolumeOptionChange += UpdateVolume;
        events_manager.onPlayerStarting += OnPlayerStarting;
    }

    void OnDisable()
    {
        events_manager.EffectsVolumeOptionChange -= UpdateVolume;
        events_manager.onPlayerStarting -= OnPlayerStarting;
    }

    void OnPlayerStarting(GameObject player)
    {
        ThePlayer = player.transform;
    }

    public void PlaySound(DMSound sound)
    {
        PlaySound(sound, false);
    }

    public void PlaySound(DMSound sound, bool loop)
    {
        if ((int)sound > ClipLib.Length)
            return;

        if (loop)
            emitLoop(ClipLib[(int)sound]);
        else
            emitSound(ClipLib[(int)sound]);
    }

    public void PlaySound(DMSound sound, Vector3 position, float volume = .6f,
        int priority = 128)
    {
        if ((int)sound > ClipLib.Length)
            return;

        emitSoundAtPoint(ClipLib[(int)sound], position, volume, priority);
    }

    public void StopLoopedSounds()
    {
        WantsLoopedPlayed = false;
        audio.Stop();
    }

    /// <summary>
    /// One-shots take the AudioSource's volume, which is already scaled.
    /// </summary>
    void emitSound(AudioClip[] clips)
    {
        // Pick random sound
        if (clips != null && clips.Length > 0)
            AudioEngine.EmitAudio(transform.position, Channel, audio.volume,
                                  clips[UnityEngine.Random.Range(0, clips.Length)]);
        else
            Debug.Log("emitSound: No sounds recieved in list");
    }

    /// <summary>
    /// The caller's volume goes to AudioEngine as given, without the effects scaling applied to the
    /// AudioSource.
    /// </summary>
    void emitSoundAtPoint(AudioClip[] clips, Vector3 position, float volume, int priority)
    {
        // Pick random sound
        if (clips != null && clips.Length > 0)
            AudioEngine.EmitAudio(position, Channel, volume,
                                  clips[UnityEngine.Random.Range(0, clips.Length)], false, priority);
        else
            Debug.Log("emitSoundAtPoint: No sounds recieved in list");
    }

    void emitLoop(AudioClip[] clips)
    {
        // Pick random sound
        // Have it play in loop
        if (clips != null && clips.Length > 0)
        {
            WantsLoopedPlayed = true;
            // Stopping first lets a new clip replace one that is already looping.
            audio.Stop();
            audio.clip = clips[UnityEngine.Random.Range(0, clips.Length)];
            audio.loop = true;
            audio.Play();
        }
        else
            Debug.Log("emitLoop: No sounds recieved in list ");
    }

    void Update()
    {
        if (Game.IsAudioPaused())
            return;

        // Any looping source with a clip is managed here, including one set up in the inspector
        // rather than by emitLoop.
        if (!WantsLoopedPlayed || !audio.loop || !audio.clip)
            return;

        // Until a player is found, the loop is left as it is.
        if (ThePlayer == null) return;

        float distance = Vector3.Distance(transform.position, ThePlayer.position);

        bool isplaying = audio.isPlaying;

        if (isplaying)
        {
            // Stop when out of range
            if (distance > MaxPlayDistance)
                audio.Stop();
        }
        else
        {
            // Just keep turning it on if its not
            if (distance <= MaxPlayDistance)
                audio.Play();
        }
    }
}
