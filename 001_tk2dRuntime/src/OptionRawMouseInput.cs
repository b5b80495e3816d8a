using UnityEngine;

/// <summary>
/// Raw mouse input checkbox, saved as "MouseRawInput" and on by default. Start applies the saved
/// value through Check or Uncheck, which save it again and fire the change event, so listeners also
/// hear the value once at start.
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
        IWPrefs.SetBool("MouseRawInput", true);

        events_manager.FireMouseRawInputOptionChange();
    }

    public override void Uncheck()
    {
        base.Uncheck();
        IWPrefs.SetBool("MouseRawInput", false);

        events_manager.FireMouseRawInputOptionChange();
    }
}
