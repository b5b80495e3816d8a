/*
 * Drives player sounds from game events and movement. Death plays Die, ledge climbing and fall
 * landing play their clips, and a looping breathing source fades in while the player runs and out
 * otherwise. Breathing volume is lastCalcedVolume scaled by the overall effects volume and by the
 * player channel volume, which is read once at Start. Events are subscribed in OnEnable and
 * released in OnDisable.
 */
using UnityEngine;

public class PlayerSoundMonitor : MonoBehaviour
{
    public PlayerSoundEmitter sound;
    /// <summary>
    /// WindUpTime and WindDownTime act as volume change per second: at 0.1, going from 0 to the 0.8
    /// cap takes 8 seconds of running.
    /// </summary>
    public float WindUpTime = 0.1f;
    public float WindDownTime = 0.1f;
    private PlayerMovement movement;

    public AudioClip BreathingSound;
    private AudioSource breathingLoop;
    private float lastCalcedVolume;

    private float playerChannelVolume = 1f;

    private void Start()
    {
        playerChannelVolume = AudioEngine.GetChannelVolume(AudioChannel.Player);
        movement = GetComponent<PlayerMovement>();
        breathingLoop = AudioEngine.StaticAudioSource(AudioChannel.Player, 0.8f);
        breathingLoop.clip = BreathingSound;
        breathingLoop.volume = 0f;
        breathingLoop.loop = true;
    }

    void OnEnable()
    {
        var damag = GetComponent<DamageableEntity>();
        if (damag)
            damag.Died += hasDied;
        events_manager.onPlayerMovementStateChanged += OnPlayerMovementStateChanged;
    }

    void OnDisable()
    {
        var damag = GetComponent<DamageableEntity>();
        if (damag)
            damag.Died -= hasDied;
        events_manager.onPlayerMovementStateChanged -= OnPlayerMovementStateChanged;
    }

    void hasDied(StatusEffect effects, bool explosive, DamageType type)
    {
        sound.PlaySound(DMPlayerSound.Die);
    }

    void OnPlayerMovementStateChanged(GameObject thePlayer, PlayerEnums.PlayerState newState)
    {
        switch (newState)
        {
            case PlayerEnums.PlayerState.goingupledge:
                sound.PlaySound(DMPlayerSound.LedgeClimb);
                break;

            case PlayerEnums.PlayerState.falllanding:
                sound.PlaySound(DMPlayerSound.FallLandingSelf);
                // A fall landing plays two sounds together, one for the player and one for the
                // floor.
                sound.PlaySound(DMPlayerSound.FallLandingFloor);
                break;
        }
    }

    void Update()
    {
        // An audio pause freezes the loop as it is. A time pause silences it without touching
        // lastCalcedVolume, so breathing resumes at the same level.
        if (Game.IsAudioPaused())
            return;
        if (Game.IsTimePaused())
        {
            breathingLoop.volume = 0f;
            return;
        }

        if (movement.currentState == PlayerEnums.PlayerState.running)
        {
            lastCalcedVolume = Mathf.Min(0.8f, lastCalcedVolume + WindUpTime * Time.deltaTime);
            breathingLoop.volume = lastCalcedVolume * SoundShared.GetOverallEffectsVolume() * playerChannelVolume;
        }
        else
        {
            lastCalcedVolume = Mathf.Max(0f, lastCalcedVolume - WindDownTime * Time.deltaTime);
            breathingLoop.volume = lastCalcedVolume * SoundShared.GetOverallEffectsVolume() * playerChannelVolume;
        }

        // Stopping at exactly zero and restarting above zero keeps the loop from running while
        // silent.
        if (breathingLoop.isPlaying && lastCalcedVolume == 0f)
            breathingLoop.Stop();
        else if (!breathingLoop.isPlaying && lastCalcedVolume > 0f)
            breathingLoop.Play();
    }
}
