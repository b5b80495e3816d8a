/*
 * A single save entry: a click selects its saveName in the list controller. UpdateTextColor
 * switches the label between the color captured in Awake and the hover-converted SelectedColor.
 */
using UnityEngine;

public class SavedGame : LoadSaveObject {
    [HideInInspector]
    public string saveName;
    public SavedGameDelete DeleteButton;
    public tk2dTextMesh LabelName;
    
    Color NormalColor;
    public Color SelectedColor = new Color32(8, 70, 72, 255);

    void Awake() {
        // Awake captures the label's initial color, so deselecting restores whatever color was set
        // in the scene.
        NormalColor = LabelName.color;
    }

    public override void OnClick() {
        base.OnClick();
        Controller.SetSelectedSave(saveName);
    }
    
    public void UpdateTextColor(bool selected) { 
        if (selected) {
            LabelName.color = ConvertNormalColorToHover(SelectedColor);
            LabelName.Commit();
        } else {
            LabelName.color = NormalColor;
            LabelName.Commit();
        }
    }
}
