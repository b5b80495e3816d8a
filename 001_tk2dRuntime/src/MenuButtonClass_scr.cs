/*
 * Inspector-set data for a menu button: a button type and a level name.
 */
using UnityEngine;

public class MenuButtonClass_scr : MonoBehaviour {
	
	//hard
	public MenuButton.ButtonType ButtonType;
	
	//soft
	public string LevelToLoad;
}
