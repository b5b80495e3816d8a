/*
 * Declares the per-enemy clip lists and the twelve named enemy sets. On Awake it publishes those
 * sets into a static twelve-slot array that EnemySoundEmitter indexes. Every set has the same
 * eighteen lists, so one enemy type may leave some of them empty. The emitter then warns the first
 * time each missing sound is played on it.
 */
using UnityEngine;

[System.Serializable]
public class EnemySoundSet
{
    public AudioClip[] Idle = null;
    public AudioClip[] Step = null;
    public AudioClip[] Persue = null;
    public AudioClip[] Angry = null;
    public AudioClip[] Hurt = null;
    public AudioClip[] Damage = null;
	public AudioClip[] DamageResisted = null;
    public AudioClip[] Die = null;
    public AudioClip[] Jump = null;
    public AudioClip[] PreJump = null;
    public AudioClip[] AttackReady = null;
    public AudioClip[] Attack = null;
    public AudioClip[] AttackSecondary = null;
    public AudioClip[] AttackTertiary = null;
    public AudioClip[] Chewing = null;
    public AudioClip[] Healing = null;
    public AudioClip[] Explode = null;
	public AudioClip[] Taunt = null;
}

[System.Serializable]
public class EnemySoundSets
{
    public EnemySoundSet Crawler = null;
    public EnemySoundSet Exploder = null;
    public EnemySoundSet Blister = null;
    public EnemySoundSet Tentacle = null;
    public EnemySoundSet BigCousin = null;
    public EnemySoundSet WallSpawner = null;
    public EnemySoundSet Behemoth = null;
    public EnemySoundSet Seeker = null;
    public EnemySoundSet HeavyCrawler = null;
    public EnemySoundSet Samurai = null;
    public EnemySoundSet BearTrap = null;
    public EnemySoundSet Queen = null;
}

public class EnemySoundLibrary : MonoBehaviour
{
    public EnemySoundSets SoundSets = null;

    /// <summary>
    /// The size must equal the number of sets written in Awake. Indices 0 to 11 are the slots that
    /// EnemySoundEmitter reads through its EnemyType.
    /// </summary>
    public static EnemySoundSet[] SoundSetIndex = new EnemySoundSet[12];

    /// <summary>
    /// Runs before Start of objects loaded in the same scene. Emitters build their tables in Start,
    /// so they see these slots already filled.
    /// </summary>
    void Awake()
    {
        SoundSetIndex[0] = SoundSets.Crawler;
        SoundSetIndex[1] = SoundSets.Exploder;
        SoundSetIndex[2] = SoundSets.Blister;
        SoundSetIndex[3] = SoundSets.Tentacle;
        SoundSetIndex[4] = SoundSets.BigCousin;
        SoundSetIndex[5] = SoundSets.WallSpawner;
        SoundSetIndex[6] = SoundSets.Behemoth;
        SoundSetIndex[7] = SoundSets.Seeker;
        SoundSetIndex[8] = SoundSets.HeavyCrawler;
        SoundSetIndex[9] = SoundSets.Samurai;
        SoundSetIndex[10] = SoundSets.BearTrap;
        SoundSetIndex[11] = SoundSets.Queen;
    }
}
