/*
 * Loops this object's AudioSource and registers it with AudioEngine as a static source on the
 * chosen channel. With NoDistanceChecks it simply plays. Otherwise Update starts and stops it as
 * the tracked player crosses MaxPlayDistance. The player comes from the "thePlayer" tag at Start
 * and from the onPlayerStarting event afterwards.
 */
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(AudioSource))]
public class LoopedLevelSound : MonoBehaviour {
	public AudioChannel ChannelDontTouchThis = AudioChannel.Level;
	public bool NoDistanceChecks = false;
	
	public float MaxDistanceUpperClamp = 20;
	
    void Awake()
    {
        audio.loop = true;

        if (NoDistanceChecks)
        {
            if (!audio.isPlaying)
            {
                audio.playOnAwake = false;
                audio.Play();
            }
        }
        else
        {
            // Distance-checked sounds start silent, and Update decides when to play them.
            audio.playOnAwake = false;
            audio.Stop();
            audio.maxDistance = Mathf.Min(audio.maxDistance, MaxDistanceUpperClamp);
            // With the default clamp, maxDistance is at most 20, so the range becomes 1.25 times
            // maxDistance. For example, maxDistance 30 is clamped to 20, which gives 25.
            MaxPlayDistance = Mathf.Min(audio.maxDistance * 1.25f, audio.maxDistance + 18f);
        }
    }
	
    void Start()
    {
        TryGetPlayer();
        AudioEngine.AddStaticAudioSource(audio, ChannelDontTouchThis);
    }

    void OnEnable()
    {
        if (NoDistanceChecks && !audio.isPlaying)
            audio.Play();
        events_manager.onPlayerStarting += OnPlayerStarting;
    }
	
	void OnDisable()
	{
		audio.Stop();
		events_manager.onPlayerStarting -= OnPlayerStarting;
	}

    void OnPlayerStarting(GameObject player)
    {
        ThePlayer = player.transform;
    }
	
	void Update()
	{
		if(ThePlayer == null)
            return;

        if (Game.IsAudioPaused())
            return;

        if (NoDistanceChecks)
            return;

        float distance = Vector3.Distance(transform.position, ThePlayer.position);

        bool isPlaying = audio.isPlaying;

        if (isPlaying && distance > MaxPlayDistance)
        {
            audio.Stop();
        }
        else if (!isPlaying && distance <= MaxPlayDistance && audio.clip != null)
        {
            // Reached only when a clip is assigned. A null clip stays stopped, for example until
            // Node_PlayLoopedSound assigns one.
            audio.Play();
        }
	}

    private void TryGetPlayer()
    {
        GameObject pl = GameObject.FindGameObjectWithTag("thePlayer");
        if (pl != null)
            ThePlayer = pl.transform;
    }

    private Transform ThePlayer;
    private float MaxPlayDistance = 0;
    private float DefaultVolume = 0;
}
