using UnityEngine;

/// <summary>
/// Clicking asks OptionsController to reset the key bindings.
/// </summary>
public class OptionResetKeys : OptionObject
{
    public override void OnClick(float xpos)
    {
        OptionsController.RequestKeysReset();
    }
}
