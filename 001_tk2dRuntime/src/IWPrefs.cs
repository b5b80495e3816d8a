/*
 * Forwards each call straight to PlayerPrefs, so these keys share one store with any direct
 * PlayerPrefs call; only the bool pair adds logic of its own.
 */
using UnityEngine;

/// <summary>
/// The game's preference calls, kept in the engine's PlayerPrefs. Booleans are stored as the
/// integers DMConstants.Prefs.TRUE and FALSE. cInput keeps its bindings through these calls too.
/// </summary>
public static class IWPrefs
{
    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static float GetFloat(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// Only a stored value equal to TRUE reads as true, so a key set through SetInt to another
    /// number, such as 2, returns false; the default applies only when the key is missing.
    /// </summary>
    public static bool GetBool(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? DMConstants.Prefs.TRUE : DMConstants.Prefs.FALSE) == DMConstants.Prefs.TRUE;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? DMConstants.Prefs.TRUE : DMConstants.Prefs.FALSE);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// Writes pending changes to disk now instead of waiting for the application to quit.
    /// </summary>
    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
