/*
 * Plays sounds tied to chosen frames of legacy Unity animation clips. Start checks the emitter,
 * groups the sound entries a subclass supplies by clip name, records every animation state name
 * and loads the ignore list. Each Update picks one playing state: highest layer, then highest
 * weight, skipping ignored names. If that state has watched sounds, ProcessAnimationUpdate fires
 * each sound whose frame was crossed since the last frame seen, including across a loop wrap.
 * Subclasses supply the sound data, the required emitter type and what firing a sound does.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class AnimationSoundsBase : MonoBehaviour
{
    /// <summary>
    /// Must be set and be an instance of GetRequiredEmitterType(); otherwise Start logs a warning
    /// and disables the component, so Update never runs.
    /// </summary>
    public SoundEmitterBase SoundEmitter;

    private class WatchedAnimData
    {
        /// <summary>
        /// -1 means not yet seen, so a sound on frame 0 fires on the first update (0 &gt; -1 and 0
        /// &lt;= current frame).
        /// </summary>
        public int LastSeenFrame = -1;
        public List<AnimationSoundBase> WatchedSounds = new List<AnimationSoundBase>();
    }

    #region Inner classes

    [Serializable]
    public abstract class AnimationSoundBase
    {
        public AnimationClip Clip;
        public int frame;
    }

    #endregion
    #region Protected methods

    protected abstract AnimationSoundBase[] GetInitialWatchedSoundData();

    #endregion
    #region Private variables

    private List<String> AllAnimations = new List<string>();
    /// <summary>
    /// Keyed by Clip.name in Start but looked up by animation state name in Update, so an entry
    /// only fires when its state is named like its clip.
    /// </summary>
    private Dictionary<String, WatchedAnimData> WatchedAnimations = new Dictionary<string, WatchedAnimData>();
    private HashSet<String> IgnoreList = new HashSet<string>();

    #endregion
    #region Private methods

    /// <summary>
    /// Fires sounds in the half-open range (LastSeenFrame, currFrame]. Example: last 3, current 7
    /// fires frames 4 to 7. After a wrap, say last 22 and current 2, it fires frames above 22 and
    /// frames up to 2.
    /// </summary>
    private void ProcessAnimationUpdate(String name)
    {
        bool hasLooped = false;
        AnimationState animState = animation[name];
        // Wraps the time into one cycle, then converts it to a frame. The time already advances
        // at the playback speed, so only the sign of the speed is applied: frames count upward
        // when the clip plays backwards too.
        int currFrame = Mathf.RoundToInt((animState.time % animState.length) * animState.clip.frameRate * Mathf.Sign(animState.speed));

        WatchedAnimData animData = WatchedAnimations[name];

        // A lower frame than last time can only mean the clip wrapped round.
        if (currFrame < animData.LastSeenFrame)
        {
            hasLooped = true;
        }

        foreach (AnimationSoundBase sound in animData.WatchedSounds)
        {
            int soundFrame = sound.frame;
            if (hasLooped)
            {
                if (soundFrame > animData.LastSeenFrame || soundFrame <= currFrame)
                {
                    HandleWatchedSound(sound);
                }
            }
            else if (soundFrame > animData.LastSeenFrame && soundFrame <= currFrame)
            {
                HandleWatchedSound(sound);
            }
        }

        animData.LastSeenFrame = currFrame;
    }

    protected abstract void HandleWatchedSound(AnimationSoundBase sound);

    protected abstract Type GetRequiredEmitterType();

    #endregion

    protected virtual void Start()
    {
        if (SoundEmitter == null)
        {
            Debug.LogWarning(string.Format("AnimationSound script missing sound emitter. Add emitter object or remove AnimationSound. (Object \"{0}\") (Parent \"{1}\")",
                gameObject.name,
                (transform.parent != null ? transform.parent.gameObject.name : "null")));          
            enabled = false;
            return;
        }

        if (!(GetRequiredEmitterType().IsAssignableFrom(SoundEmitter.GetType())))
        {
            Debug.LogWarning(string.Format("AnimationSound script has incorrect sound emitter type attached. Have {2}, need {3} instead. (Object \"{0}\") (Parent \"{1}\")",
                gameObject.name,
                (transform.parent != null ? transform.parent.gameObject.name : "null"),
                SoundEmitter.GetType().ToString(),
                GetRequiredEmitterType().ToString()));
            enabled = false;
            return;
        }

        AnimationSoundBase[] soundData = GetInitialWatchedSoundData();

        // Several entries for the same clip share one list and all fire on their frames.
        foreach (AnimationSoundBase sound in soundData)
        {

            if (!WatchedAnimations.ContainsKey(sound.Clip.name))
            {
                WatchedAnimations[sound.Clip.name] = new WatchedAnimData();
            }

            WatchedAnimations[sound.Clip.name].WatchedSounds.Add(sound);
        }

        // States are read once here, so states added to the Animation later are never considered
        // by Update.
        var animationStates = animation.GetEnumerator();
        while (animationStates.MoveNext())
        {
            string name = (animationStates.Current as AnimationState).name;
            AllAnimations.Add(name);
        }

        String[] ignore = GetIgnoreList();
        Array.ForEach(ignore, x => IgnoreList.Add(x));
    }

    protected virtual void OnDestroy()
    {
        
    }

    protected virtual string[] GetIgnoreList()
    {
        return (new String[0]);
    }

    /// <summary>
    /// Only one animation can fire sounds per frame; when two states share a layer and an equal
    /// weight, the one met first in AllAnimations wins.
    /// </summary>
    private void Update()
    {
        String topLayerActiveAnim = null;
        int topLayer = -1;
        float topWeight = -1;

        foreach (String anim in AllAnimations)
        {
            AnimationState state = animation[anim];
            if (!animation.IsPlaying(anim) || !state.enabled)
            {
                if (WatchedAnimations.ContainsKey(anim))
                {
                    // Resetting to -1 lets the clip fire its sounds from frame 0 again when it
                    // restarts.
                    WatchedAnimations[anim].LastSeenFrame = -1;
                }
                continue;
            }

            if (state.layer < topLayer)
            {
                continue;
            }

            if (state.layer == topLayer && state.weight <= topWeight)
            {
                continue;
            }

            if (IgnoreList.Contains(anim))
            {
                continue;
            }

            topLayerActiveAnim = anim;
            topWeight = state.weight;
            topLayer = state.layer;
        }

        if (topLayerActiveAnim != null)
        {
            if (WatchedAnimations.ContainsKey(topLayerActiveAnim))
            {
                ProcessAnimationUpdate(topLayerActiveAnim);
            }
        }
    }
}
