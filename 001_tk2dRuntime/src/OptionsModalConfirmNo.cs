using UnityEngine;

/// <summary>
/// No button of the confirm dialog; a click is forwarded to OptionsController.OnModalNo.
/// </summary>
public class OptionsModalConfirmNo : OptionObject
{
    public tk2dTextMesh Label;

    public override void OnClick(float xpos)
    {
        base.OnClick(xpos);

        OptionsController.OnModalNo();
    }
}
