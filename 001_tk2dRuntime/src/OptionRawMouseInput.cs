using UnityEngine;

/// <summary>
/// Checkbox for raw mouse input, saved under "MouseRawInput".
/// </summary>
public class OptionRawMouseInput : OptionCheckbox
{
	protected override void Start()
	{
		base.Start();
		
		// default to true
		bool rawMouseInput = IWPrefs.GetBool("MouseRawInput",true);
		
		if (rawMouseInput)
		{
			Check();
		}
		else 
		{
			Uncheck();
		}
	}
		
    public override void Check()
    {
        base.Check();
        // Fired before the pref is saved, so listeners reading the pref in the handler see the old
        // value.
        events_manager.FireMouseRawInputOptionChange();

        IWPrefs.SetBool("MouseRawInput", true);
    }

    public override void Uncheck()
    {
        base.Uncheck();
        events_manager.FireMouseRawInputOptionChange();

        IWPrefs.SetBool("MouseRawInput", false);
    }
}
