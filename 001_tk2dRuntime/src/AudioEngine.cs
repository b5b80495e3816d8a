/*
 * Static entry points reach the engine through CurrentAudioEngine, which Awake and OnEnable set
 * and OnDestroy and OnDisable clear. QueueAudioEvent takes an emitter from a fixed-size pool,
 * starts its AudioSource and records it in both channelLink and activeEvents. LateUpdate then
 * hands finished non-static emitters back to the pool, applies pending option-volume ratios and,
 * while the mixer is shown, measures per-channel RMS levels. Static sources are tracked for volume
 * changes and metering, but KillAudioEventIfDone never pools them; RemoveStaticAudioSource drops
 * them from tracking. F7 toggles the mixer and spectrum windows, and F8 toggles the playing-source
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Audio engine. Keeps a pool of sound emitters, plays queued audio events through Unity's AudioSource and
/// returns finished emitters to the pool. Also provides a mixer GUI when displayMixer is set to true which shows
/// a VU meter for various mix stems, and a list of playing sources when debugAudio is set to true. At the moment
/// this mixer provides no limiting or clipping and is only a monitoring tool for mix engineers.
/// 
/// AudioEngine also provides the singleton methods EmitAudio and StaticAudioSource
/// </summary>

public class AudioEngine : MonoBehaviour
{
    /// <summary>
    /// Pool size. When giveObject yields null, QueueAudioEvent logs an error and
    /// GetStaticAudioSource returns null.
    /// </summary>
    private const int MAX_AUDIO_EMITTERS = 20;

    private float[] ChannelVolumes = new float[] { 1, 1, 1, 1, 1, 1, 1 };

    /// <summary>
    /// RMS level per channel, indexed by the AudioChannel value cast to int (0 to 6). It is
    /// recomputed each LateUpdate only while the mixer is shown.
    /// </summary>
    private float[] AverageChannelVolumes = new float[7];

    /// <summary>
    /// Per-channel source tally used to average AverageChannelVolumes; reset to zero after each
    /// averaging pass.
    /// </summary>
    private int[] ChannelSourceCounts = new int[7];

    public ChannelVolumes ChannelLevels;

    public Texture2D mixerVolumeTexture;
    public Texture2D mixerWindowTexture;
    public Texture2D spectrumTexture;

    public GameObject EmitterPrefab;
    private pooling_pool emitterPool;
    private GameObject player;

    private bool displayMixer;
    private bool debugAudio;

    private float averageAudioVolume;

    private Rect mixerRect = new Rect(50, 200, 600f, 330);

    private List<AudioSource> activeEvents = new List<AudioSource>();
    /// <summary>
    /// Pending ratio from the option-change events. LateUpdate multiplies it into playing sources
    /// once, then resets it to 1.
    /// </summary>
    private float EffectsVolumeChange = 1f;
    private float MusicVolumeChange = 1f;

    private class AudioEvent
    {
        public Vector3 Position;
        public AudioChannel Channel;
        public float Volume;
        public AudioClip Clip;
        public bool Loop;
        public bool Static;
    }

    /// <summary>
    /// Ties each tracked source to its event; every path that adds to activeEvents also adds here,
    /// and LateUpdate's metering loop relies on that.
    /// </summary>
    private Dictionary<AudioSource, AudioEvent> channelLink = new Dictionary<AudioSource, AudioEvent>();

    /// <summary>
    /// Scratch buffers reused every frame: 2048 output samples for RMS and 64 spectrum bins.
    /// </summary>
    private float[] querySampleBuffer = new float[2048];
    private float[] outputSpectrum = new float[64];

    private static readonly Color32 ClrChannelOther = new Color32(0xD8, 0xD8, 0xD8, 0xFF);
    private static readonly Color32 ClrChannelEffects = new Color32(0xEC, 0x42, 0xDC, 0xFF);
    private static readonly Color32 ClrChannelWeapons = new Color32(0x0, 0xB6, 0xE, 0xFF);
    private static readonly Color32 ClrChannelMusic = new Color32(0xFF, 0x5D, 0x0, 0xFF);
    private static readonly Color32 ClrChannelEnemies = new Color32(0xFF, 0x0, 0x0, 0xFF);
    private static readonly Color32 ClrChannelPlayer = new Color32(0x0, 0x94, 0xFF, 0xFF);
    private static readonly Color32 ClrChannelLevel = new Color32(0xFF, 0xD8, 0x0, 0xFF);

    /// <summary>
    /// Position must match the AudioChannel values, since both the debug list and the mixer index
    /// by the cast channel value.
    /// </summary>
    private static readonly Color32[] ChannelColors = new Color32[] 
    {
        ClrChannelOther,
        ClrChannelEffects,
        ClrChannelWeapons,
        ClrChannelMusic,
        ClrChannelEnemies,
        ClrChannelPlayer,
        ClrChannelLevel
    };

    private static AudioEngine CurrentAudioEngine = null;

    /// <summary>
    /// Logs a warning instead of throwing when no engine is active.
    /// </summary>
    public static void EmitAudio(Vector3 position, AudioChannel channel, float volume, AudioClip clip, bool loop = false, int priority = 128)
    {
        if (CurrentAudioEngine != null)
        {
            CurrentAudioEngine.QueueAudioEvent(position, channel, volume, clip, false, priority);
        }
        else
        {
            Debug.LogWarning("Audio event triggered without an active AudioEngine");
        }
    }

    public static AudioSource StaticAudioSource(AudioChannel channel, float volume)
    {
        if (CurrentAudioEngine != null)
        {
            return CurrentAudioEngine.GetStaticAudioSource(channel, volume); 
        }
        else
        {
            Debug.LogWarning("Audio event triggered without an active AudioEngine");
            return null;
        }      
    }

    /// <summary>
    /// Only the tracking record gets the scaled volume; the source's clip, volume, playback and
    /// GameObject activation are left to the caller.
    /// </summary>
    public AudioSource GetStaticAudioSource(AudioChannel channel, float volume)
    {
        GameObject newEmitter = emitterPool.giveObject();
        if (newEmitter != null)
        {
            AudioSource source = newEmitter.audio;
            AudioEvent channelEvent = new AudioEvent();
            channelEvent.Channel = channel;
            channelEvent.Volume = volume * (channel == AudioChannel.Music ? SoundShared.GetOverallMusicVolume() : SoundShared.GetOverallEffectsVolume()) * ChannelLevels.GetChannelVolume(channel);
            channelEvent.Loop = true;
            channelEvent.Static = true;

            channelLink[source] = channelEvent;
            activeEvents.Add(source);

            return source;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Scales source.volume in place, so adding the same source twice scales it twice. Example:
    /// volume 0.5, overall effects 0.8, channel level 1 gives 0.4. CurrentAudioEngine is used
    /// without a null check, so an engine must be active.
    /// </summary>
    public static void AddStaticAudioSource(AudioSource source, AudioChannel channel)
    {
        AudioEvent channelEvent = new AudioEvent();
        channelEvent.Channel = channel;
        float newVolume = source.volume * (channel == AudioChannel.Music ? SoundShared.GetOverallMusicVolume() : SoundShared.GetOverallEffectsVolume()) * GetChannelVolume(channel);
        source.volume = newVolume;
        channelEvent.Volume = newVolume;
        channelEvent.Loop = source.loop;
        channelEvent.Static = true;

        CurrentAudioEngine.channelLink[source] = channelEvent;
        CurrentAudioEngine.activeEvents.Add(source);
    }

    /// <summary>
    /// Expects exactly one activeEvents entry and one channelLink entry, and warns on any other
    /// count.
    /// </summary>
    public static void RemoveStaticAudioSource(AudioSource source)
    {
        if (CurrentAudioEngine == null)
            return;

        if (!CurrentAudioEngine.channelLink.Remove(source))
            Debug.LogWarning("Channel link not found when removing static audio source");

        int removeCount = CurrentAudioEngine.activeEvents.RemoveAll(x => x == source);
        if (removeCount != 1)
            Debug.LogWarning("Unexpected number of activeEvents found when removing static audio source (Got " + removeCount + ", Expected 1");
    }

    /// <summary>
    /// Force-kills only the first tracked source playing this clip; a static source is left
    /// untouched by KillAudioEventIfDone.
    /// </summary>
    public static bool StopSound(AudioClip clip)
    {
        if (CurrentAudioEngine == null)
        {
            return false;
        }

        AudioSource nextSource = CurrentAudioEngine.activeEvents.FirstOrDefault(x => x.clip == clip);
        if (nextSource != null)
        {
            CurrentAudioEngine.KillAudioEventIfDone(nextSource, true);
        }
        
        return false;
    }

    /// <summary>
    /// Volume is the requested volume times the overall effects volume times the channel level.
    /// </summary>
    public void QueueAudioEvent(Vector3 position, AudioChannel channel, float volume, AudioClip clip, bool loop, int priority = 128)
    {
        AudioEvent nextEvent = new AudioEvent();
        nextEvent.Position = position;
        nextEvent.Channel = channel;
        nextEvent.Volume = volume;
        nextEvent.Clip = clip;
        nextEvent.Loop = loop;

        GameObject newEmitter = emitterPool.giveObject();
        if (newEmitter != null)
        {
            newEmitter.transform.position = nextEvent.Position;
            newEmitter.SetActive(true);
            AudioSource source = newEmitter.audio;

            // A pooled emitter may still hold its previous clip, so it is stopped before being
            // reconfigured.
            source.Stop();
            source.clip = nextEvent.Clip;
            source.priority = priority;
            source.volume = nextEvent.Volume * SoundShared.GetOverallEffectsVolume() * ChannelLevels.GetChannelVolume(channel);
            source.loop = nextEvent.Loop;
            source.Play();
            if (nextEvent.Loop)
            {
                // Set after Play, so looping copies start from a random point of the clip.
                source.time = Random.value * source.clip.length;
            }

            // Dictionary.Add throws on a duplicate key. KillAudioEventIfDone removes a source's
            // entry before pooling it, so a reused emitter arrives without one.
            channelLink.Add(source, nextEvent);
            activeEvents.Add(source);
        }
        else
        {
            Debug.LogError("Failed to create sound");
        }
    }

    private void Awake()
    {
        CurrentAudioEngine = this;

        // Fallback emitter with linear rolloff from 0.5 to 15 units.
        if (EmitterPrefab == null)
        {
            EmitterPrefab = new GameObject();
            AudioSource source = EmitterPrefab.AddComponent<AudioSource>();
            source.maxDistance = 15f;
            source.minDistance = 0.5f;
            source.rolloffMode = AudioRolloffMode.Linear;
        }

        emitterPool = new pooling_pool(EmitterPrefab, MAX_AUDIO_EMITTERS);

        // Pooled emitters are parented under the engine object.
        foreach (GameObject emitter in emitterPool)
        {
            emitter.transform.parent = transform;
        }
    }

    private void OnDestroy()
    {
        CurrentAudioEngine = null;
    }

    private void OnEnable()
    {
        CurrentAudioEngine = this;
        events_manager.EffectsVolumeOptionChange += OnEffectsVolumeOptionChange;
        events_manager.MusicVolumeOptionChange += OnMusicVolumeOptionChange;
    }

    private void OnDisable()
    {
        events_manager.EffectsVolumeOptionChange -= OnEffectsVolumeOptionChange;
        events_manager.MusicVolumeOptionChange -= OnMusicVolumeOptionChange;

        // Clears the singleton only if it still points at this instance, so a newer engine stays
        // registered.
        if (CurrentAudioEngine != null && CurrentAudioEngine == this)
        {
            CurrentAudioEngine = null;
        }
    }

    /// <summary>
    /// Example: effects volume going from 0.5 to 0.25 gives a ratio of 0.5, halving every playing
    /// non-music source in the next LateUpdate.
    /// </summary>
    private void OnEffectsVolumeOptionChange(float oldVol)
    {
        // From a zero old volume there is no ratio; sources silenced at zero stay as they are.
        EffectsVolumeChange = oldVol > 0f ? SoundShared.GetOverallEffectsVolume() / oldVol : 1f;
    }

    private void OnMusicVolumeOptionChange(float oldVol)
    {
        MusicVolumeChange = oldVol > 0f ? SoundShared.GetOverallMusicVolume() / oldVol : 1f;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F8))
        {
            debugAudio = !debugAudio;
        }

        if (Input.GetKeyDown(KeyCode.F7))
        {
            displayMixer = !displayMixer;
        }
    }

    private void OnGUI()
    {
        if (displayMixer)
        {
            // Seven strips at 120 px each plus a margin: 7 * 120 + 15 = 855 px.
            mixerRect.width = 7 * (10 + 110) + 15;
            GUI.Window(0, mixerRect, OnMixerGUI, "Audio Mixer");
            GUI.Window(1, new Rect(mixerRect.x + mixerRect.width + 10, mixerRect.y, 220, 220), OnSpectrumGUI, "Spectrum Analyser");
        }

        if (debugAudio)
        {
            AudioSource[] allAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
            int nowPlaying = allAudioSources.Where(x => x.isPlaying).Count();

            StringBuilder messageBuilder = new StringBuilder();
            // Colour runs from green to red as the count rises to 32. For example, 16 playing
            // sources land halfway; 32 or more use full red.
            Color clrNowPlaying = nowPlaying >= 32 ? clrBadest : Color.Lerp(clrGood, clrBad, Mathf.Min(nowPlaying, 32) / 32f);

            Transform trfmPlayer = PlayerManager.GetPlayerTransform(0);
            Vector3 vecPlayerPosition = trfmPlayer == null ? Vector3.zero : trfmPlayer.position;
            
            messageBuilder.AppendFormat("<size=12>Current audio - <color=#{0:x2}{1:x2}{2:x2}ff>{3} clips</color> - (plyr pos {4} {5})</size>\n",
                (int)(clrNowPlaying.r * 255f),
                (int)(clrNowPlaying.g * 255f),
                (int)(clrNowPlaying.b * 255f),
                nowPlaying,
                vecPlayerPosition.x.ToString("0.00"),
                vecPlayerPosition.y.ToString("0.00"));
            // Playing sources grouped by AudioSource priority, lowest value first, then by clip
            // name inside each group.
            var playingGroups = from x in allAudioSources
                                where x.isPlaying
                                group x by x.priority into grp
                                orderby grp.Key
                                select grp;

            messageBuilder.Append(sChannelColorLegend);

            foreach (var group in playingGroups)
            {
                messageBuilder.Append(string.Format("<size=12>Priority {0}:</size>\n", group.Key));
                var sortedAudioSources = from grp in @group
                                         orderby grp.clip.name
                                         select grp;

                foreach (AudioSource source in sortedAudioSources)
                {
                    // Sources this engine does not track are shown in the Other colour.
                    Color32 sourceColor = ChannelColors[(int)(channelLink.ContainsKey(source) ? channelLink[source].Channel : AudioChannel.Other)];
                    messageBuilder.Append(string.Format("\t<color=#{4:x2}{5:x2}{6:x2}ff>{0}\t( {1} / {2} ) @ {3}%</color>\n",
                                                        source.clip.name,
                                                        source.timeSamples,
                                                        source.clip.samples,
                                                        source.volume * 100f,
                                                        sourceColor.r,
                                                        sourceColor.g,
                                                        sourceColor.b));
                }
            }

            GUIStyle ourSkin = new GUIStyle(GUI.skin.label);
            ourSkin.fontSize = 10;
            ourSkin.richText = true;

            GUI.Label(new Rect(50, 50, 600, 600), messageBuilder.ToString(), ourSkin);
        }
    }

    private void OnSpectrumGUI(int id)
    {
        int specSize = outputSpectrum.Length;
        // Integer division: 200 / 64 = 3 px per bar, so the 64 bars span 192 px.
        int specColW = 200 / specSize;
        GUI.DrawTexture(new Rect(10, 20, 190, 190), spectrumTexture);
        for (int i = 0; i < specSize; i++)
        {
            // Magnitudes are doubled, so a bin above 0.5 draws taller than the 190 px box.
            int barHeight = (int)(190.0f * outputSpectrum[i] * 2.0f);
            GUI.DrawTexture(new Rect(10 + i * specColW, 20 + (190 - barHeight), specColW, barHeight), mixerVolumeTexture);
        }
    }

    private void OnMixerGUI(int id)
    {
        GUIStyle ourSkin = new GUIStyle("label");
        ourSkin.alignment = TextAnchor.MiddleCenter;

        for (int i = 0; i < 7; i++)
        {
            AudioChannel channelId = (AudioChannel)i;
            float channelVolume = AverageChannelVolumes[i];

            int yPos = 22;
            int xPos = 10 + 120 * i;
            // 233 px corresponds to an RMS of 1.0.
            int barFill = (int)(233.0f * channelVolume);

            GUI.DrawTexture(new Rect(xPos, yPos, 110, 303), mixerWindowTexture);
            GUI.DrawTexture(new Rect(xPos + 19, yPos + 60 + (233 - barFill), 18, barFill), mixerVolumeTexture);
            GUI.Label(new Rect(xPos, yPos, 110, 25), channelId.ToString(), ourSkin);
        }
    }

    /// <summary>
    /// Returns early for a destroyed source, or for a playing one unless forced. Static sources
    /// keep their channelLink entry and are not pooled. Untracked sources are still given back to
    /// the pool.
    /// </summary>
    private void KillAudioEventIfDone(AudioSource audioSource, bool forceKill = false)
    {
        if (!audioSource || (audioSource.isPlaying && !forceKill))
        {
            return;
        }

        AudioEvent foundEvent;
        bool hasFoundEvent = channelLink.TryGetValue(audioSource, out foundEvent);

        if (hasFoundEvent)
        {
            if (foundEvent.Static)
            {
                return;
            }
            
            channelLink.Remove(audioSource);         
        }

        emitterPool.takeObject(audioSource.gameObject);
    }

    /// <summary>
    /// Nothing runs while audio is paused, so pending volume ratios wait until it resumes.
    /// </summary>
    private void LateUpdate()
    {
        if (Game.IsAudioPaused())
            return;

        foreach (AudioSource audioSource in activeEvents)
        {
            KillAudioEventIfDone(audioSource, false);
        }

        if (EffectsVolumeChange != 1f || MusicVolumeChange != 1f)
        {
            foreach (AudioSource audioSource in activeEvents)
            {
                if (audioSource && audioSource.isPlaying)
                {
                    if (channelLink.ContainsKey(audioSource) && channelLink[audioSource].Channel == AudioChannel.Music)
                    {
                        audioSource.volume *= MusicVolumeChange;
                    }
                    else
                    {
                        audioSource.volume *= EffectsVolumeChange;
                    }
                }
            }
        }

        EffectsVolumeChange = 1f;
        MusicVolumeChange = 1f;

        // Drops stopped non-static sources, so static sources stay tracked even while stopped.
        activeEvents.RemoveAll(x => ((!x.isPlaying) && (channelLink.ContainsKey(x) ? !channelLink[x].Static : true)));

        if (displayMixer)
        {
            AudioListener.GetOutputData(querySampleBuffer, 0);
            averageAudioVolume = GetVolume(querySampleBuffer);

            AudioListener.GetSpectrumData(outputSpectrum, 0, FFTWindow.Blackman);

            for (int i = 0; i < 7; i++)
            {
                AverageChannelVolumes[i] = 0;
            }

            foreach (AudioSource channel in activeEvents)
            {
                // Indexes channelLink directly and throws for an activeEvents entry without a
                // link.
                int channelIndex = (int)(channelLink[channel].Channel);
                channel.GetOutputData(querySampleBuffer, 0);
                AverageChannelVolumes[channelIndex] += GetVolume(querySampleBuffer);

                ChannelSourceCounts[channelIndex]++;
            }

            for (int i = 0; i < 7; i++)
            {
                if (ChannelSourceCounts[i] > 0)
                {
                    // Example: two effects sources with RMS 0.2 and 0.4 average to 0.3.
                    AverageChannelVolumes[i] = AverageChannelVolumes[i] / (ChannelSourceCounts[i]);
                }
                ChannelSourceCounts[i] = 0;
            }
        }
    }

    /// <summary>
    /// Root mean square of the samples. Example: [0.5, -0.5, 0.5, -0.5] gives sqrt(1/4) = 0.5. An
    /// empty array gives NaN (0/0).
    /// </summary>
    private static float GetVolume(float[] data)
    {
        int length = data.Length;
        float volume = 0.0f;

        for (int i = 0; i < length; i++)
        {
            volume += data[i] * data[i];
        }

        // n = number of samples
        volume /= length;

        volume = Mathf.Sqrt(volume);
        return volume;
    }

    private static readonly Color clrGood = new Color(0.0f, 0.75f, 0.0f, 1.0f);
    private static readonly Color clrBad = new Color(0.75f, 0.0f, 0.0f, 1.0f);
    private static readonly Color clrBadest = new Color(1.0f, 0.0f, 0.0f, 1.0f);

    /// <summary>
    /// Placeholders 0 to 17 fill the Effects to Level colours in order, and 18 to 20 fill Other,
    /// which is printed first.
    /// </summary>
    private static readonly string sChannelColorLegend = string.Format("<size=12>Channels: " +
        "   <color=#{18:x2}{19:x2}{20:x2}ff>Other/Unknown</color>" +
        "   <color=#{0:x2}{1:x2}{2:x2}ff>Effects</color>" +
        "   <color=#{3:x2}{4:x2}{5:x2}ff>Weapons</color>" +
        "   <color=#{6:x2}{7:x2}{8:x2}ff>Music</color>" +
        "   <color=#{9:x2}{10:x2}{11:x2}ff>Enemies</color>" +
        "   <color=#{12:x2}{13:x2}{14:x2}ff>Player</color>" +
        "   <color=#{15:x2}{16:x2}{17:x2}ff>Level</color></size>\n",
        ClrChannelEffects.r, ClrChannelEffects.g, ClrChannelEffects.b,
        ClrChannelWeapons.r, ClrChannelWeapons.g, ClrChannelWeapons.b,
        ClrChannelMusic.r, ClrChannelMusic.g, ClrChannelMusic.b,
        ClrChannelEnemies.r, ClrChannelEnemies.g, ClrChannelEnemies.b,
        ClrChannelPlayer.r, ClrChannelPlayer.g, ClrChannelPlayer.b,
        ClrChannelLevel.r, ClrChannelLevel.g, ClrChannelLevel.b,
        ClrChannelOther.r, ClrChannelOther.g, ClrChannelOther.b);

    public static float GetChannelVolume(AudioChannel channel)
    {
        // Throws when no engine is active, since CurrentAudioEngine is not checked.
        return CurrentAudioEngine.ChannelLevels.GetChannelVolume(channel);
    }
}
