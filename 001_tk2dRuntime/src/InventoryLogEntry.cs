/*
 * Holds the icon, labels, log data and colours for one row of the log list.
 */
using UnityEngine;

public class InventoryLogEntry : MonoBehaviour
{
	public	tk2dSprite	Icon;
	public	tk2dTextMesh	TitleLabel;
	public	tk2dTextMesh	SubtitleLabel;
	
	public log	LogData;
	
	public	Color		SelectedColor = Color.white;
	public	Color		HoverColor = Color.yellow;
}
