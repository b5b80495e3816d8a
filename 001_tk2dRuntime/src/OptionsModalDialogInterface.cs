using UnityEngine;

/// <summary>
/// Confirm dialog that treats any key press as Yes.
/// </summary>
public class OptionsModalDialogInterface : MonoBehaviour
{
    public tk2dTextMesh MessageLabel;

    public OptionsModalConfirmYes YesButton;
    public OptionsModalConfirmNo NoButton;

    public bool AcceptAnyKey;

    void Update()
    {
        // Checked every frame regardless of AcceptAnyKey.
        if (Input.anyKeyDown)
        {
            YesButton.OnClick(0);
        }
    }
}
