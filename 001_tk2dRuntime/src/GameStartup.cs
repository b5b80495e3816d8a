/*
 * Runs once at startup. Awake makes sure only one copy of the game is running. Start then hides
 * and locks the cursor, applies first-run video settings and the stored audio and input
 * preferences, and saves the preferences written along the way.
 */
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;

public class GameStartup : MonoBehaviour
{
    private static Mutex mutex;

    /// <summary>
    /// Win32 MessageBox from user32; an options value of 0 shows a plain box with an OK button.
    /// </summary>
    [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern uint MessageBox(System.IntPtr hWnd, string text, string caption, int options);

    private void Awake()
    {
        bool createdNew;
        // The named mutex is held in a static field so that it stays held for the whole life of
        // the process. A second copy fails to take ownership, shows a message box (or logs the
        // error where there is no user32) and quits.
        mutex = new Mutex(true, "DarkMatter", out createdNew);
        if (!createdNew)
        {
            string text = "Only a single copy of Dark Matter can be run at once";
            try
            {
                GameStartup.MessageBox(new System.IntPtr(0), text, "Error", 0);
            }
            catch (System.DllNotFoundException)
            {
                Debug.LogError(text);
            }
            Application.Quit();
        }
    }

    private void Start()
    {
        Screen.showCursor = false;
        Screen.lockCursor = true;

        InitVideo();
        InitAudio();
        InitInput();
        
        // Saving comes after all three Init steps, since each of them writes preferences.
        IWPrefs.Save();
    }

    /// <summary>
    /// A missing first_run key counts as true, so a fresh install gets Medium quality and a
    /// fullscreen resolution picked from the desktop's aspect ratio. The key is then set to false,
    /// so later starts keep the player's own choice.
    /// </summary>
    private void InitVideo()
    {
        //put the game into some sane resolution the first time
        if (IWPrefs.GetBool(DMConstants.Prefs.first_run, true))
        {
            QualitySettings.SetQualityLevel((int)QualityLevel.Medium);

            // Both sizes are cast to float so the ratio keeps its fraction: 1024/768 is 1 as
            // integers but about 1.33 as floats.
            switch (utils.Video.RawAspectRatioToDMAspectRatio((float)Screen.currentResolution.width / (float)Screen.currentResolution.height))
			{
                case utils.Video.DMAspectRatio.FS43:
                    Screen.SetResolution(1024, 768, true);
                    break;
                case utils.Video.DMAspectRatio.WS1610:
                    Screen.SetResolution(1280, 800, true);
                    break;
                default:
                    Screen.SetResolution(1280, 720, true);
                    break;
            }
        }
        
        IWPrefs.SetBool(DMConstants.Prefs.first_run, false);
        OptionSubtitles.SubsEnabled = IWPrefs.GetBool(DMConstants.Prefs.subtitles, true);
    }

    /// <summary>
    /// Reading each volume with its default and writing it back stores the default only when the
    /// key is missing; an existing value is left unchanged. InitInput follows the same pattern.
    /// </summary>
    private void InitAudio()
    {
        // The saved speaker mode is clamped to the driver's capability by comparing the enum
        // values as ints. With no saved value, the capability itself is used.
        AudioSettings.speakerMode = (AudioSpeakerMode)Mathf.Min(IWPrefs.GetInt(DMConstants.Prefs.speakers, (int)AudioSettings.driverCaps), (int)AudioSettings.driverCaps);

        // Set up initial volumes
        IWPrefs.SetInt(DMConstants.Prefs.master_volume, IWPrefs.GetInt(DMConstants.Prefs.master_volume, DMConstants.Prefs.Defaults.master_volume));
        IWPrefs.SetInt(DMConstants.Prefs.effects_volume, IWPrefs.GetInt(DMConstants.Prefs.effects_volume, DMConstants.Prefs.Defaults.effects_volume));
        IWPrefs.SetInt(DMConstants.Prefs.music_volume, IWPrefs.GetInt(DMConstants.Prefs.music_volume, DMConstants.Prefs.Defaults.music_volume));
    }

    private void InitInput()
    {
        IWPrefs.SetInt(DMConstants.Prefs.mouse_sensitivity, IWPrefs.GetInt(DMConstants.Prefs.mouse_sensitivity, DMConstants.Prefs.Defaults.mouse_sensitivity));
        IWPrefs.SetBool(DMConstants.Prefs.mouse_rawinput, IWPrefs.GetBool(DMConstants.Prefs.mouse_rawinput, DMConstants.Prefs.Defaults.mouse_rawinput));
        IWPrefs.SetBool(DMConstants.Prefs.windows_key_disable, IWPrefs.GetBool(DMConstants.Prefs.windows_key_disable, DMConstants.Prefs.Defaults.windows_key_disable));
        IWPrefs.SetBool(DMConstants.Prefs.force_feedback, IWPrefs.GetBool(DMConstants.Prefs.force_feedback, DMConstants.Prefs.Defaults.force_feedback));

        // Setting BlockWindowsKey also calls WindowsHacks.AllowWindowsKey with the opposite value,
        // so the stored preference takes effect at once.
        Game.BlockWindowsKey = IWPrefs.GetBool(DMConstants.Prefs.windows_key_disable, DMConstants.Prefs.Defaults.windows_key_disable);
    }
}
