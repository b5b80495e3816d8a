/*
 * Plays music by mood, with one looping AudioSource per Moods entry (Sources[i] plays Moods[i]),
 * and crossfades so only the current mood's source reaches full volume. Setup runs on the first
 * Update: it builds the sources, registers the static instance and applies the mood from
 * SetStartingMood or StartingMood. Each frame, AudioUpdate detects clip loops and may swap to an
 * alternate, then UpdateClip does the fading. ChangeMood needs that first Update to have run.
 */
using System;
using System.Linq;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    /// <summary>
    /// FadeInSpeed and FadeOutSpeed act as seconds for a full fade. AltMood names another entry
    /// that may replace this one for a single loop, chosen with chance AltChance at each loop.
    /// </summary>
    [Serializable]
    public class Mood
    {
        public string Name;
        public AudioClip Clip;
        public string AltMood = null;
        [Range(0f, 1f)] public float AltChance = 0f;
        public float FadeInSpeed = 5f;
        public float FadeOutSpeed = 5f;

        public override string ToString()
        {
            return Name;
        }
    }

    public Mood[] Moods;
    public string StartingMood;

    [Range(0f, 1f)] public float MusicStartingVolume = 0.6f;

    private Mood CurrentMood;
    private bool CurrentlyPlayingAlt;

    private AudioSource[] Sources;
    private float LastPlayTime;

    private bool firstUpdate = true;

    private static MusicManager instance = null;

    void LoadAudioManager()
    {
        if (instance != null)
            throw new Exception("You can only have one music manager active");
        instance = this;

        Sources = new AudioSource[Moods.Length];

        for (int a = 0; a < Sources.Length; a++)
        {
            Sources[a] = AudioEngine.StaticAudioSource(AudioChannel.Music, MusicStartingVolume);

            // Make every source loop
            Sources[a].loop = true;
            // Sources ignore AudioListener.volume, so their level comes only from fades capped by
            // GetMaxMusicVolume.
            Sources[a].ignoreListenerVolume = true;
            Sources[a].Stop();
        }

        SetStartingMood startingMood = FindObjectOfType(typeof(SetStartingMood)) as SetStartingMood;
        ChangeToMood(NameToMood(startingMood != null ? startingMood.Mood : StartingMood));
    }

    public static void ChangeMood(string newMood)
    {
        var playingMood = instance.NameToMood(newMood);

        if (playingMood == null)
        {
            Debug.LogWarning("Tried to change music to unknown mood: \"" + newMood + "\"");
            return;
        }

        instance.ChangeToMood(playingMood);
    }

    void ChangeToMood(Mood newMood)
    {
        // This is a reference compare, so reselecting the current mood neither restarts it nor
        // cancels an alternate that is playing.
        if (CurrentMood == newMood)
            return;

        CurrentMood = newMood;
        CurrentlyPlayingAlt = false;

        // Resetting to zero means the next AudioUpdate won't mistake the new source's time for a
        // loop wrap.
        LastPlayTime = 0f;

        UpdateClip();
    }

    void FadeOut(AudioSource src, float seconds)
    {
        if (seconds > 0f)
        {
            // Example: music 80 and master 90 give 0.72, and times 0.6 that is 0.432. With seconds
            // at 5, a source at full level fades to silence in 5 seconds.
            float amount = (GetMaxMusicVolume() / seconds) * Time.deltaTime;

            if (amount > 0f && src.isPlaying)
                src.volume = Mathf.Max(src.volume - amount, 0f);
        }

        // Checked even when seconds is zero or less, which skips the fade but still stops a source
        // that is nearly silent.
        if (src.volume < 0.001f)
        {
            src.volume = 0f;
            src.Stop();
        }
    }

    void FadeIn(AudioSource src, float seconds)
    {
        if (!src.isPlaying)
            src.Play();

        if (seconds > 0f)
        {
            float maxVolume = GetMaxMusicVolume();
            float amount = (maxVolume / seconds) * Time.deltaTime;

            // Because of the cap, lowering the music option pulls a louder source down to the new
            // maximum at once.
            if (amount > 0f)
                src.volume = Mathf.Min(src.volume + amount, maxVolume);
        }
    }

    void AudioUpdate()
    {
        float curTime = Sources[GetCurrentSourceIdx()].time;

        // Time going backwards, for example 59.9 then 0.1 in a 60-second clip, means the loop
        // wrapped.
        if (curTime < LastPlayTime)
        {
            if (CurrentlyPlayingAlt)
                CurrentlyPlayingAlt = false;
            else if (!string.IsNullOrEmpty(CurrentMood.AltMood) && CurrentMood.AltChance > 0f && UnityEngine.Random.Range(0f, 1f) < CurrentMood.AltChance)
                CurrentlyPlayingAlt = true;

            // The active source may have changed, so its time is not compared with the old one.
            curTime = 0f;
        }

        LastPlayTime = curTime;
        UpdateClip();
    }

    void Update()
    {
        if (firstUpdate)
        {
            LoadAudioManager();
            firstUpdate = false;
        }

        AudioUpdate();
    }

    void UpdateClip()
    {
        int index = GetCurrentSourceIdx();

        var targetSrc = Sources[index];
        var targetClip = Moods[index].Clip;

        if (targetClip != null)
        {
            if (!targetSrc.isPlaying)
            {
                targetSrc.volume = 0f;
                targetSrc.clip = targetClip;
                targetSrc.Play();
            }

            FadeIn(targetSrc, Moods[index].FadeInSpeed);
        }

        // The other sources fade only once the target is playing or has no clip, and they use the
        // target mood's FadeOutSpeed.
        if (targetSrc.isPlaying || targetClip == null)
        {
            for (int a = 0; a < Sources.Length; a++)
            {
                if (a == index) continue;

                FadeOut(Sources[a], Moods[index].FadeOutSpeed);
            }
        }
    }

    private int GetCurrentSourceIdx()
    {
        if (CurrentlyPlayingAlt)
            return MoodToIndex(NameToMood(CurrentMood.AltMood));
        else
            return MoodToIndex(CurrentMood);
    }

    Mood NameToMood(string mood)
    {
        // Returns null for an unknown name and throws if two moods share the same name.
        return Moods.SingleOrDefault(x => x.Name == mood);
    }

    int MoodToIndex(Mood mood)
    {
        for (int a = 0; a < Moods.Count(); a++)
        {
            if (Moods[a] == mood) return a;
        }

        return -1;
    }

    float GetMaxMusicVolume()
    {
        return SoundShared.GetOverallMusicVolume() * MusicStartingVolume;
    }
}
