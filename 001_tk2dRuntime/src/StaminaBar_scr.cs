/*
 * Hides the bar when stamina is full and not cooling down; otherwise it shows the bar filled to
 * the given fraction in Colour_Cooldown.
 */
using UnityEngine;
using static DarkMatterEnums;

public class StaminaBar_scr : MonoBehaviour {
	public Color Colour_Cooldown;
	
	private spriteBar staminaBar;
	void OnEnable()
    {
		events_manager.StaminaChanged += StaminaChanged;
		// The spriteBar lookup is cached after the first enable.
		if (staminaBar == null)
		{
			staminaBar = this.GetComponent<spriteBar>();
		}
    }
	
	void StaminaChanged(float percentage, bool coolingDown)
	{
		if(percentage == 1 && !coolingDown)
		{
			staminaBar.EnableBar(false);
		}
		else
		{
			staminaBar.EnableBar(true);
			Color bar_Colour = Colour_Cooldown;
			staminaBar.SetBar(percentage,bar_Colour);
		}
	}
	
    void OnDisable()
    {
		events_manager.StaminaChanged -= StaminaChanged;
    }
}
