/*
 * Turns the menu's save button on or off when the node is enabled or disabled. The Enable field,
 * not the event, chooses which.
 */
using UnityEngine;

public class Node_SaveEnabled : ObjectActionNode
{
	public bool Enable;
	private MenuController menuController;
	
	public override void EnableNode () {
		// The menu controller is found again on every call, through the object tagged Menu and its
		// MenusMovementController.
		menuController = GameObject.FindGameObjectWithTag ("Menu").GetComponent<MenusMovementController>().Menu;
		
		if (Enable) menuController.EnableSaveButton();
		else menuController.DisableSaveButton();
	}

	public override void DisableNode () {
		menuController = GameObject.FindGameObjectWithTag ("Menu").GetComponent<MenusMovementController>().Menu;
		
		if (Enable) menuController.EnableSaveButton();
		else menuController.DisableSaveButton();
	}
	
	public override void BreakNode () {
	}
	public override void EnableInstant () {
	}
	
	public override void DisableInstant () {
	}
	public override void Awaking () {
	}
	
	public override void Starting () {
	}
}
