/*
 * Spawns a hologram from the Objective prefab, parents it under the UI camera and, each frame
 * while shown, pins it to the screen position of this node plus Offset. Enabling the node hides
 * the hologram and disabling the node shows it, each after EnableDelay seconds through Invoke. The
 * Instant variants switch at once. currentlyEnabled is the flag Update reads, and true means
 * hidden.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/DisplayHologram")]
public class DisplayHologram : ObjectActionNode 
{
	public string HologramText;
	public GameObject Objective;
	public Vector3 Offset;
	public float EnableDelay;

	public string IconTag;

	private Transform tranny;
	private Transform myTranny;
	private Camera zeCam;
	private Transform UICam;
	private bool currentlyEnabled;
	public override void EnableNode ()
	{
		Invoke ("DisableHologram", EnableDelay);
	}
	public override void DisableNode ()
	{
		Invoke ("EnableHologram", EnableDelay);
	}
	public override void Awaking ()
	{

	}
	public override void Starting ()
	{
		// If the spawned copy carries a tooltip placer, that placer gets IconTag and only the x
		// and y of Offset.
		GameObject zedOne = Instantiate (Objective) as GameObject;

		if(zedOne != null)
		{
			if(zedOne.GetComponent<PlaceToolTipOnIcon_scr>())
			{
				PlaceToolTipOnIcon_scr one = zedOne.GetComponent<PlaceToolTipOnIcon_scr>();
				one.IconTag = IconTag;
				one.Offset = new Vector2(Offset.x,Offset.y);
			}
		}

		UICam = GameObject.FindGameObjectWithTag ("UICamera").transform;
		if (zedOne) {
			ObjectiveHologram_scr one = zedOne.GetComponent<ObjectiveHologram_scr>();
			one.SetText(HologramText);
			tranny = zedOne.transform;
			tranny.parent = UICam;
		}

		myTranny = transform;
		zeCam = Camera.main;

	}
	public override void BreakNode ()
	{

	}
	public override void DisableInstant ()
	{
		currentlyEnabled = false;
		if(tranny != null)
 		tranny.gameObject.SetActive(true);
	}
	public override void EnableInstant ()
	{
		currentlyEnabled = true;
		if(tranny != null)
		tranny.gameObject.SetActive(false);
	}

	void Update()
	{
		if (!currentlyEnabled) {
			if(!tranny.gameObject.activeSelf)
			{			tranny.gameObject.SetActive(true);	
						}
			Vector3 Y = zeCam.WorldToScreenPoint (myTranny.position + Offset);
			// The screen point is used as a local position under the UI camera, with z forced to
			// 30.
			Y = new Vector3(Y.x, Y.y, 30);
			tranny.localPosition = Y;

		} else {
				tranny.gameObject.SetActive(false);
		}
	}

	void DisableHologram()
	{
		currentlyEnabled = true;
		if(tranny != null)
		 {	tranny.gameObject.SetActive(false); 
		}
	}

	void EnableHologram()
	{
		currentlyEnabled = false;
		if (tranny != null) {			tranny.gameObject.SetActive (true); 		}
	}


}
