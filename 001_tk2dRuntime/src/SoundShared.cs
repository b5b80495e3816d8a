/*
 * Caches the overall effects and music volumes as fractions of saved percentage settings, each
 * multiplied by the master volume. The Notify methods re-read the settings and fire the change
 * event with the old value, so changes made elsewhere aren't seen until one of them is called.
 */
using UnityEngine;

public static class SoundShared
{
    private static float effectsVolume;
    private static float musicVolume;

    static SoundShared()
    {
        UpdateCachedEffectsVolume();
        UpdateCachedMusicVolume();
    }

    public static float GetOverallEffectsVolume()
    {
        return effectsVolume;
    }

    public static float GetOverallMusicVolume()
    {
        return musicVolume;
    }

    public static void NotifyEffectsVolumeChanged()
    {
        var oldVal = effectsVolume;
        UpdateCachedEffectsVolume();
        events_manager.FireEffectsVolumeOptionChange(oldVal);
    }

    public static void NotifyMusicVolumeChanged()
    {
        var oldVal = musicVolume;
        UpdateCachedMusicVolume();
        events_manager.FireMusicVolumeOptionChange(oldVal);
    }

    static void UpdateCachedEffectsVolume()
    {
        // With the defaults, 100 and 90 give 0.9 for effects, and 80 and 90 give 0.72 for music.
        effectsVolume = (IWPrefs.GetInt("EffectsVolume", 100) / 100f) * (IWPrefs.GetInt("MasterVolume", 90) / 100f);
    }

    static void UpdateCachedMusicVolume()
    {
        musicVolume = (IWPrefs.GetInt("MusicVolume", 80) / 100f) * (IWPrefs.GetInt("MasterVolume", 90) / 100f);
    }
}
