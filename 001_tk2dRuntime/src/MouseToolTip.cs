using UnityEngine;

/// <summary>
/// The tooltip panel Mouse shows for interface objects: the object's message, its info line and how
/// to use it.
/// </summary>
public class MouseToolTip : MonoBehaviour
{
	public GameObject Panel;
	public tk2dTextMesh MessageText;
	public tk2dTextMesh InfoText;
	public tk2dTextMesh UseText;

	public void DisableToolTip()
	{
		Panel.SetActive(false);
	}

	/// <summary>
	/// A medpack offers its use line only while the player is hurt.
	/// </summary>
	public void ProcessObject(DMObjectAccess obj, bool playerDamaged)
	{
		SetText(MessageText, obj.Message);
		SetText(InfoText, obj.ToolTipInfo);
		SetText(UseText, obj.IsMedpack && !playerDamaged ? string.Empty : obj.ToolTipUseString);
		Panel.SetActive(true);
	}

	private void SetText(tk2dTextMesh mesh, string text)
	{
		mesh.text = text ?? string.Empty;
		mesh.Commit();
	}
}
