/*
 * A delete button for a save entry; a click asks the list controller to delete saveName.
 */
using UnityEngine;

public class SavedGameDelete : LoadSaveObject {
    [HideInInspector]
    public string saveName;
 
    public override void OnClick() {
        base.OnClick();
        Controller.RequestSaveDelete(saveName);
    }
}
