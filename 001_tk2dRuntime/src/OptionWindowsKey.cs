using UnityEngine;

/// <summary>
/// Windows key checkbox, saved as "WindowsKeyDisable" and off by default. Start applies the saved
/// value through Check or Uncheck, which also set Game.BlockWindowsKey.
/// </summary>
public class OptionWindowsKey : OptionCheckbox
{
	protected override void Start()
	{
		base.Start();
		
		// default to false
		bool windowsKeyBlocked = IWPrefs.GetBool("WindowsKeyDisable", false);
		
		if (windowsKeyBlocked)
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
		
		Game.BlockWindowsKey = true;
		IWPrefs.SetBool("WindowsKeyDisable", true);
	}

	public override void Uncheck()
	{
		base.Uncheck();
		
		Game.BlockWindowsKey = false;
		IWPrefs.SetBool("WindowsKeyDisable", false);
	}
}
