using System;
using UnityEngine;

/// <summary>
/// Dropdown of connected game controllers from cInput. Each key is "index:name", so a chosen entry
/// maps back to a cInput.ActiveGamepad index. Options are filled before base.Start, then the active
/// pad is shown. When cInput reports a controller change, any open list is closed, the options are
/// rebuilt and the selection is applied again.
/// </summary>
public class OptionGamepadSelect : OptionDropdown
{
    protected override void Awake()
    {
        base.Awake();
        // Subscribed in Awake and removed in OnDestroy, so it still hears controller changes while
        // the object is disabled.
        cInput.GameControllersChange += cInput_GameControllersChange;
    }

    public override void OnDestroy()
    {
        cInput.GameControllersChange -= cInput_GameControllersChange;
        base.OnDestroy();
    }

    protected override void Start()
    {
        // Must run before base.Start, which warns when DDOptions is empty and registers this
        // object with the menu controller.
        RefreshAvailableControllers();
        base.Start();
        SelectCurrentController();
    }

    protected override void ProcessChosenOption(string DDId)
    {
        int idx = KeyToIndex(DDId);
        cInput.ActiveGamepad = idx;
        // ActiveGamepad is set first. The base then updates CurrentChoice and Label only if
        // DDOptions holds the key.
        base.ProcessChosenOption(DDId);
    }

    void cInput_GameControllersChange()
    {
        // if our dropdown is active, refresh! otherwise we'll have stale data.
        if (!string.IsNullOrEmpty(this.CurrentChoice))
        {
            var optgo = GameObject.FindGameObjectWithTag("Menu");
            if (optgo != null)
            {
                var ctrl = optgo.GetComponent<MenusMovementController>();
                if (ctrl.Options.CurrentDropDown == this)
                { // refresh if controller data changes
                    // Passing the current choice skips reprocessing but still destroys the open
                    // entries and restores the header's up/down links.
                    this.OnOptChosen(this.CurrentChoice);
                }
            }
        }

        RefreshAvailableControllers();

        // select something. gamepad or none available.
        SelectCurrentController();
    }

    void RefreshAvailableControllers()
    {
        // Rebuilt from scratch; names ["A","B"] give the keys "0:A" and "1:B".
        DDOptions.Clear();

        // store old active in case this gets reinitted
        int oldidx = cInput.ActiveGamepad;
        string[] newcontrollers = cInput.GetGameControllerNames();

        for (int i = 0; i < newcontrollers.Length; i++)
        {
            DDOptions[NameToKey(i, newcontrollers[i])] = newcontrollers[i];
        }
    }

    void SelectCurrentController()
    {
        int idx = cInput.ActiveGamepad;
        string[] newcontrollers = cInput.GetGameControllerNames();

        // if current is -1, there are no controllers, or this controller has been disconnect
        if (idx != -1)
        {
            // Assumes idx is a valid index into the array cInput just returned.
            ProcessChosenOption(NameToKey(idx, newcontrollers[idx]));
        }
        else
        {
            // CurrentChoice keeps its previous value; only the label changes.
            Label.SetTextAndCommit("#Options_NoneAvailable");
        }
    }

    string NameToKey(int idx, string name)
    {
        return String.Format("{0}:{1}", idx.ToString(), name);
    }

    int KeyToIndex(string key)
    {
        // Only the text before the first ':' is parsed, so "1:Pad" gives 1 even when the name
        // itself contains colons.
        return Convert.ToInt32(key.Substring(0, key.IndexOf(':')));
    }
}
