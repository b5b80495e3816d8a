/*
 * Sets the hologram's text and stretches the background sprite to fit it, unless RemoteControlled
 * is off.
 */
using UnityEngine;

public class ObjectiveHologram_scr : MonoBehaviour {
	public tk2dTextMesh DisplayLine;
	public tk2dSlicedSprite DaddySprite;
	public bool RemoteControlled = true;
	
	public void SetText(string theMessage)
	{
		if(!RemoteControlled) return;
		DisplayLine.text = theMessage;
		DisplayLine.Commit();
		
		// The background is the text width plus 22. A text 100 wide gives a width of 122, and the
		// sprite then moves to x = -61 + 11 = -50.
		DaddySprite.dimensions = new Vector2((DisplayLine.GetMeshDimensionsForString(theMessage)).x + 22, DaddySprite.dimensions.y);
		DaddySprite.transform.localPosition = new Vector3(-DaddySprite.dimensions.x * 0.5f + 11, DaddySprite.transform.localPosition.y, DaddySprite.transform.localPosition.z);
	}
}
