/// <summary>
/// Whether subtitles are shown; GameStartup sets it from the "Subtitles" pref at start-up.
/// </summary>
public static class OptionSubtitles
{
    public static bool SubsEnabled;
}
