/*
 * Holds the confirmation dialog's message and save name labels and its two buttons.
 */
using UnityEngine;

public class LoadSaveModalDialogInterface : MonoBehaviour
{
	public tk2dTextMesh MessageLabel;

	public tk2dTextMesh SaveNameLabel;

	public LoadSaveModalConfirmNo NegativeButton;

	public LoadSaveModalConfirmYes AffirmativeButton;
}
