/*
 * Holds the info panel's three text meshes and its positions for no selection and for a selection.
 */
using UnityEngine;

public class LoadSaveInfoPanelInterface : MonoBehaviour
{
	public tk2dTextMesh ChapterText;

	public tk2dTextMesh PlaytimeText;

	public tk2dTextMesh SavetimeText;

	public float NoSelectionPos = -296f;

	public float SelectedPos = -512f;
}
