using UnityEngine;

/// <summary>
/// One entry in an open dropdown list. Clicking it hands its DDId key to
/// ParentDropdown.OnOptChosen, which applies the choice and closes the list.
/// </summary>
public class OptionDropdownOpt : OptionObject
{
    public OptionDropdown ParentDropdown;
    public string DDId;
    public tk2dTextMesh Label;

    public override void OnClick(float xpos)
    {
        ParentDropdown.OnOptChosen(DDId);
    }
}
