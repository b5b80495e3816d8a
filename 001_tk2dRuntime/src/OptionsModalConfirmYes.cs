using UnityEngine;

/// <summary>
/// Yes button of the confirm dialog; a click is forwarded to OptionsController.OnModalYes.
/// </summary>
public class OptionsModalConfirmYes : OptionObject
{
    public tk2dTextMesh Label;

    public override void OnClick(float xpos)
    {
        base.OnClick(xpos);

        OptionsController.OnModalYes();
    }
}
