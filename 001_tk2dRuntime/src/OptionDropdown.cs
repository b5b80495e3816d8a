using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Button that opens a list of DDOptions entries below itself; only one list is open at a time,
/// tracked by the controller.
/// </summary>
public class OptionDropdown : OptionObject
{
    public GameObject DropdownPrefab;
    public tk2dTextMesh Label;
    public string CurrentChoice { get; private set; }

    // A C# Dictionary is unordered. Derived classes take care of any ordering they need.
    protected Dictionary<string, string> DDOptions = new Dictionary<string, string>();

    private List<GameObject> CurrentChoices = new List<GameObject>();

    /// <summary>
    /// Horizontal offset of each entry relative to the header.
    /// </summary>
    public float DropValuesOffset = -9.5f;

    // handle up/down properly for the dropdown menu (like its title)
    private OptionObject ForceNextUpBackup;
    private OptionObject ForceNextDownBackup;

    protected bool HasCurrentChoices()
    {
        return CurrentChoices.Count > 0;
    }

	protected override void Awake ()
	{
		base.Awake();
		
        // Saved so the header's navigation can be restored after the list closes.
        ForceNextUpBackup = ForcedNextObjects.Up;
        ForceNextDownBackup = ForcedNextObjects.Down;  
	}
	
    protected override void Start()
    {
        base.Start();

        if (DDOptions.Count == 0)
        {
            Debug.LogWarning("OptionDropdown.Start called with 0 options in. Did you mean to call base.Start /after/ adding options?");
        }
    }

    public override void OnClick(float xpos)
    {
        // An empty dropdown cannot open, which also keeps optobjs[0] below from being read.
        if (DDOptions.Count == 0)
        {
            return;
        }

        var menugo = GameObject.FindGameObjectWithTag("Menu");
        var menu = menugo.GetComponent<MenusMovementController>();

        // if clicking a different dropdown while one is open, close it.
        if (menu.Options.CurrentDropDown != null)
        {
            bool sameDropDown = menu.Options.CurrentDropDown == this;
            // Closes whatever list is open by re-choosing its current choice, which changes
            // nothing.
            menu.Options.CurrentDropDown.OnOptChosen(menu.Options.CurrentDropDown.CurrentChoice);

            // if it was this dropdown that was open, close it!
            if (sameDropDown)
            {
                return;
            }
        }

        menu.Options.CurrentDropDown = this;

        var sortedKeys = DDOptions.Keys;
        OptionDropdownOpt[] optobjs = new OptionDropdownOpt[sortedKeys.Count];

        // create options dropdown list
        int i = 0;
        foreach (string text in sortedKeys)
        {
            GameObject ddopt = (GameObject)Instantiate(DropdownPrefab);

            ddopt.transform.parent = transform;
            // don't put ourselves directly on top of parent
            float ypos = -renderer.bounds.size.y - 2.0f;
            ddopt.transform.localPosition = new Vector3(DropValuesOffset, ypos + (i * ypos), -2.0f);

            // create and set up dropdown object
            OptionDropdownOpt ddoptObj = ddopt.GetComponent<OptionDropdownOpt>();
            ddoptObj.ParentDropdown = this;
            ddoptObj.DDId = text;
            ddoptObj.Label.text = DDOptions[text];
            ddoptObj.Label.Commit();

            CurrentChoices.Add(ddopt);

            optobjs[i] = ddoptObj;
            i++;
        }

        // Wire up the up/down buttons for the dropdown options. Clicking something will call
        // OnOptChosen.
        for (i = 0; i < optobjs.Length; i++)
        {
            // go ahead and wrap
            if (i == 0)
            {
                optobjs[i].ForcedNextObjects.Up = optobjs[optobjs.Length-1];
            }
            else
            {
                optobjs[i].ForcedNextObjects.Up = optobjs[i-1];
            }

            if (i == optobjs.Length-1)
            {
                optobjs[i].ForcedNextObjects.Down = optobjs[0];
            }
            else
            {
                optobjs[i].ForcedNextObjects.Down = optobjs[i+1];
            }
        }

        // wire up the dropdown header to first/last choices for keyboard nav
        this.ForcedNextObjects.Down = optobjs[0];
        this.ForcedNextObjects.Up = optobjs[optobjs.Length-1];
    }

    public virtual void OnOptChosen(string DDId)
    {
        // Re-choosing the current value skips processing, so closing a list has no side effects.
        if (CurrentChoice != DDId)
        {
            ProcessChosenOption(DDId);
        }

        var menugo = GameObject.FindGameObjectWithTag("Menu");
        var menu = menugo.GetComponent<MenusMovementController>();

        // destroy all display dropdowns and set state variables to default
        foreach (GameObject choice in CurrentChoices)
        {
            OptionDropdownOpt opt = choice.GetComponent<OptionDropdownOpt>();
            // Entries are removed from the controller before destroying them, so navigation never
            // points at them.
            menu.Options.RemoveObject(opt);
            Destroy(choice);
        }

        CurrentChoices.Clear();
        menu.Options.CurrentDropDown = null;

        this.ForcedNextObjects.Up = ForceNextUpBackup;
        this.ForcedNextObjects.Down = ForceNextDownBackup;
    }

    // new current choice is DDId. this allows derived classes to control setting and processing new choices.
    // for derived classes, make sure you call the base implementation.
    protected virtual void ProcessChosenOption(string DDId)
    {
        // Unknown ids are ignored and leave the choice unchanged.
        if (DDOptions.ContainsKey(DDId))
        {
            CurrentChoice = DDId;
            Label.text = DDOptions[DDId];
            Label.Commit();
        }
    }
}
