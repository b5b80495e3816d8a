using UnityEngine;

/// <summary>
/// Debug.Log with a format string.
/// </summary>
public static class Debugf
{
    public static void Log(string format, params object[] args)
    {
        Debug.Log(string.Format(format, args));
    }

    public static void LogWarning(string format, params object[] args)
    {
        Debug.LogWarning(string.Format(format, args));
    }
}
