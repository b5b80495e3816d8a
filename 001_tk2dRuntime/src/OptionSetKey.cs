using UnityEngine;

/// <summary>
/// One key-binding row. A click starts cInput's key scan for ButtonName, or for AltButtonName when
/// the current key type is GamePad and an alt name is set. Update watches cInput.scanning; on the
/// frame a scan ends it clears the waiting state, refreshes the labels and fires KeyBindingChanged.
/// Labels also refresh when the row is enabled and when keys are reset.
/// </summary>
public class OptionSetKey : OptionObject
{
    public string ButtonName;
    public string AltButtonName;
    public tk2dTextMesh KeyNameLabel;
    private string OrigKeyName;
    public string AltKeyName;
    public tk2dTextMesh KeyTextLabel;

    /// <summary>
    /// cInput.scanning as of the last Update, or true right after a click.
    /// </summary>
    bool WasScanning;

    protected override void Awake()
    {
        base.Awake();
		// Captured in Awake, before UpdateKeyText can overwrite the label.
		OrigKeyName = KeyNameLabel.text;
    }

    protected override void Start()
    {
        base.Start();
    }

    void OnEnable()
    {
        UpdateKeyText();
        events_manager.OptionsKeysReset += OnKeysReset;
    }

    void OnDisable()
    {
        events_manager.OptionsKeysReset -= OnKeysReset;
    }

    public override void OnClick(float xpos)
    {
        if (!WasScanning)
        {
            // Input is cleared only when no scan was already running, so clicking again mid-scan
            // skips the reset.
            cInput.ResetInputAxes();
        }
        KeyTextLabel.text = string.Empty;
        KeyTextLabel.Commit();
        events_manager.FireOptionsWaitingForKey(true);

        var keytype = OptionsController.GetCurrentKeyType();
        if (keytype == OptionsController.ButtonKeyType.GamePad && !string.IsNullOrEmpty(AltButtonName))
        {
            cInput.ChangeKey(AltButtonName, (int)keytype);
        }
        else
        {
            cInput.ChangeKey(ButtonName, (int)keytype);
        }

        // Setting this makes the next Update report completion even if the scan ended before that
        // Update ran.
        WasScanning = true;
    }

    public void UpdateKeyText()
    {
        string keyName, text;
        OptionsController.ButtonKeyType keytype = OptionsController.GetCurrentKeyType();
        if (keytype == OptionsController.ButtonKeyType.GamePad && !string.IsNullOrEmpty(AltButtonName))
        {
            text = cInput.GetText(AltButtonName, (int)keytype);
            // The gamepad row uses AltKeyName unless it is the empty string; otherwise it falls
            // back to the original label.
            if (AltKeyName != string.Empty)
            {
                keyName = AltKeyName;
            }
            else
            {
                keyName = OrigKeyName;
            }
        }
        else
        {
            text = cInput.GetText(ButtonName, (int)keytype);
            keyName = OrigKeyName;
        }

        // replaces are kind of lame, but unity has poor character fallbacks for unicode in this font
        text = text.Replace("Mouse Wheel", "Wheel").
                    Replace("Pad ", "").
                    Replace("Shoulder", "Shldr").
                    Replace("Trigger+", "Trigger"). // gamepad axis buttons have +/- mapped. but
                    Replace("Trigger-", "Trigger"); // for display we really don't care; either way it's trigger.
        
        KeyNameLabel.text = keyName;
        KeyNameLabel.Commit();

        KeyTextLabel.text = text;
        KeyTextLabel.Commit();
    }

    void OnKeysReset()
    {
        UpdateKeyText();
    }

    void Update()
    {
        if (WasScanning && !cInput.scanning)
        {
            events_manager.FireOptionsWaitingForKey(false);
            UpdateKeyText();
            events_manager.FireKeyBindingChanged();
        }

        // Updated every frame after the check, so completion fires once per scan.
        WasScanning = cInput.scanning;
    }
}
