/*
 * Shows a hologram when performed, falling back to a Hologram on this object and logging a warning
 * if there is none. The one-off flag is loaded from WorldState and saved back under a key built
 * from this object. It is set and saved even when no hologram was found, so a one-off action with
 * no hologram still counts as done.
 */
using UnityEngine;

public class ShowHologramAction : V3Action {

	public Hologram Hologram;
	
	public override void Perform ()
	{
		Load();
		if(IsOneOff)
		{
			if(!HasHappened)
				Action();
		}
		else
			Action();
	}
	
	private void Action()
	{
		if(Hologram == null)
			Hologram = GetComponent<Hologram>();
		
		if(Hologram != null)
			Hologram.Show();
		else
			Debug.LogWarning("Hologram not set on ShowHologramAction script at " + transform.position);
		
		HasHappened = true;
		Save();
	}
	
	private void Load()
	{
		bool hasHappenedDummy;
		if(WorldState.Instance.GetBoolState(utils.Id(gameObject,"ShowHologramAction","HasHappened"),out hasHappenedDummy))
			HasHappened = hasHappenedDummy;
	}
	
	private void Save()
	{
		WorldState.Instance.SaveBoolState(utils.Id(gameObject,"ShowHologramAction","HasHappened"),HasHappened);
	}
}
