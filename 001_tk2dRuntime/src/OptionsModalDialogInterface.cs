using UnityEngine;

/// <summary>
/// Confirm dialog that can treat any key press as Yes.
/// </summary>
public class OptionsModalDialogInterface : MonoBehaviour
{
    public tk2dTextMesh MessageLabel;

    public OptionsModalConfirmYes YesButton;
    public OptionsModalConfirmNo NoButton;

    public bool AcceptAnyKey;

    void Update()
    {
        // Checked every frame while AcceptAnyKey is set.
        if (AcceptAnyKey && Input.anyKeyDown)
        {
            YesButton.OnClick(0);
        }
    }
}
