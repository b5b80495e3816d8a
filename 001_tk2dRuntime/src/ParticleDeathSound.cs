/*
 * Treats a drop in this object's particle count between Update and LateUpdate as particle deaths
 * and emits one random clip per death. This happens only while the player is within
 * MaxPlayDistance and audio is not paused.
 */
using UnityEngine;
using System.Linq;

public class ParticleDeathSound : MonoBehaviour {

	public AudioChannel Channel = AudioChannel.Level;
	
	[Range(0, 255)]
    public int Priority = 250;
    
    public float MaxPlayDistance = 6;

    [Range(0, 1)]
    public float Volume = 1;

    public AudioClip[] Clips;
    
    void Start()
    {
        GameObject pl = GameObject.FindGameObjectWithTag("thePlayer");
        if (pl != null)
        {
            ThePlayer = pl.transform;
        }

        events_manager.onPlayerStarting += OnPlayerStarting;
    }

    void OnDestroy()
    {
        events_manager.onPlayerStarting -= OnPlayerStarting;
    }

    void OnPlayerStarting(GameObject player)
    {
        ThePlayer = player.transform;
    }

	void Update()
	{
        if (Game.IsAudioPaused())
            return;

        if (ThePlayer == null)
            return;

        float distance = Vector3.Distance(transform.position, ThePlayer.position);

        if (distance > MaxPlayDistance)
            return;

		// This is the only place ParticleCount is set above zero, so frames that are too far away
		// or paused make LateUpdate emit nothing.
		ParticleCount = particleSystem.particleCount;
    }
    
    void LateUpdate()
    {
		int newCount = particleSystem.particleCount;

		// For example, 10 particles recorded in Update and 7 now gives three sounds at this
		// position.
		if(ParticleCount > 0 && newCount < ParticleCount){
			var values = Enumerable.Range(0, ParticleCount - newCount);
			foreach(var value in values){
				int priority = Priority;
				AudioEngine.EmitAudio(transform.position, Channel, Volume, Clips[Random.Range(0, Clips.Length)], false, priority);
			}
		}
		
		ParticleCount = 0;
    }

    private Transform ThePlayer;
    private int ParticleCount = 0;
}
