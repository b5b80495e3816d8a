using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Game
{
    /// <summary>
    /// Whether or not windows keys are blocked
    /// </summary>
    private static bool _blockWindowsKey;
    /// <summary>
    /// Whether or not windows keys are blocked
    /// </summary>
    public static bool BlockWindowsKey
    {
        get
        {
            return _blockWindowsKey;
        }
        set
        {
            _blockWindowsKey = value;
            // The Windows key is allowed exactly when it is not blocked, so the stored flag is
            // passed in inverted.
            WindowsHacks.AllowWindowsKey(!_blockWindowsKey);
        }
    }

    private static AsyncOperation LevelLoader = null;

    public enum State { Unpaused, PausedForUI, PausedFully, LoadingLevel }

    /// <summary>
    /// Returns the current DM pause state
    /// </summary>
    /// <returns></returns>
    public static State GetPauseState()
    {
        if (pauseState == State.LoadingLevel && LevelLoader.isDone)
            SetPauseState(State.Unpaused);
        return pauseState;
    }

    /// <summary>
    /// Loads a level asked for through events_manager.justLoadThisLevel; the game counts as loading
    /// until the engine has loaded it.
    /// </summary>
    public static void LoadLevel(string levelName)
    {
        SetPauseState(State.LoadingLevel);
        LevelLoader = Application.LoadLevelAsync(levelName);
    }

    /// <summary>
    /// Sets DM's current pause state. Not to be confused with Unity's pause capabilities, but builds on top of it
    /// </summary>
    /// <param name="state"></param>
    public static void SetPauseState(State state)
    {
        // Setting the same state again does nothing, so no event fires and the audio is not
        // touched.
        if (pauseState == state) return;

        State oldState = pauseState;

        pauseState = state;
        if (state == State.Unpaused)
        {
            Time.timeScale = 1f;

            // Adjust game start time so that we don't "lag" during unpause process
            scr_LevelManager.GameStartTime += (System.DateTime.UtcNow - LastPauseTime);
        }
        else
        {
            if (state == State.LoadingLevel)
            {
                // Loading a level counts as paused for audio and for IsTimePaused, but time keeps
                // running so the load can make progress.
                Time.timeScale = 1f;
            }
            else
            {
                Time.timeScale = 0f;
            }

            // Moving between two paused states resets the pause start, so only the last stretch
            // before unpausing is added back.
            LastPauseTime = DateTime.UtcNow;
        }

        // Sources are paused and recorded only when entering the full-pause or loading group from
        // outside it. Moving from PausedFully to LoadingLevel keeps the same backup.
        if ((state == State.PausedFully || state == State.LoadingLevel) &&
           !(oldState == State.PausedFully || oldState == State.LoadingLevel))
        {
            //if we're really hosed, pause all sounds and ambiences as well
            pausedAudioBackup.Clear();
            var allSources = UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
            allSources.Where(x => x.isPlaying).ToList().ForEach(x =>
            {
                x.Pause();
                pausedAudioBackup.Add(x);
            });
        }
        else
            if ((oldState == State.PausedFully || oldState == State.LoadingLevel) &&
                !(state == State.PausedFully || state == State.LoadingLevel))
            {
                // Sources destroyed by a level load meanwhile are skipped.
                foreach (var audioSource in pausedAudioBackup)
                {
                    if (audioSource != null)
                        audioSource.Play();
                }
            }

        // The event fires after the time scale and the audio have both been updated.
        events_manager.FirePauseStateChanged(oldState, state);
    }

    private static List<AudioSource> pausedAudioBackup = new List<AudioSource>();

    /// <summary>
    /// Returns if the game is paused (but this includes UI/interactment when nothing is actually going on)
    /// </summary>
    /// <returns></returns>
    public static bool IsTimePaused()
    {
        return (GetPauseState() != State.Unpaused);
    }

    /// <summary>
    /// Whether the audio is paused
    /// </summary>
    /// <returns></returns>
    public static bool IsAudioPaused()
    {
        return GetPauseState() == State.PausedFully || GetPauseState() == State.LoadingLevel;
    }

    private static DateTime LastPauseTime;
    private static State pauseState = State.Unpaused;

    /// <summary>
    /// Audios are considered weird in regards to pausing, so that's why this exists
    /// Because if the game is really paused, it should override this setup
    /// </summary>
    /// <param name="source"></param>
    public static void RemoveSoundFromPauseBackup(AudioSource source)
    {
        pausedAudioBackup.Remove(source);
    }
}
