using UnityEngine;

/// <summary>
/// The subtitles checkbox: stores the "Subtitles" pref and tells the narrator. SubsEnabled holds the
/// choice; GameStartup sets it from the pref at start-up.
/// </summary>
public class OptionSubtitles : OptionCheckbox
{
    public static bool SubsEnabled = true;

    public override void Check()
    {
        base.Check();
        SubsEnabled = true;
        IWPrefs.SetBool(DMConstants.Prefs.subtitles, true);
        events_manager.FireSubtitleOptionChange(true);
    }

    public override void Uncheck()
    {
        base.Uncheck();
        SubsEnabled = false;
        IWPrefs.SetBool(DMConstants.Prefs.subtitles, false);
        events_manager.FireSubtitleOptionChange(false);
    }

    protected override void Start()
    {
        base.Start();

        // Subtitles are on when no preference is stored.
        if (IWPrefs.GetBool(DMConstants.Prefs.subtitles, true))
        {
            Check();
        }
        else
        {
            Uncheck();
        }
    }
}
