/*
 * When performed, hides the assigned hologram, falling back to a Hologram on this object and
 * logging a warning if there is none; it ignores IsOneOff.
 */
using UnityEngine;

public class HideHologramAction : V3Action {

	public Hologram Hologram;
	
	public override void Perform ()
	{

		if(Hologram == null)
			Hologram = GetComponent<Hologram>();
		
		if(Hologram != null)
			Hologram.Hide();
		else
			Debug.LogWarning("Hologram not set on HideHologramAction script at " + transform.position);

	}
}
