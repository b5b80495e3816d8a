/*
 * Spawns a tutorial hologram from the Objective prefab under the UI camera and labels it with
 * HologramText and an optional key icon. Each frame it places the hologram at the screen
 * projection of this node plus Offset. Enabling or disabling the node hides or shows it after
 * EnableDelay. A persistent hologram is shown at Starting and skips those delayed calls. A
 * map-press event hides it when MiniMapTab is set and the player is close.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/DisplayTutorialHologram")]
public class DisplayTutorialHologram : ObjectActionNode 
{
	public string HologramText;
	public GameObject Objective;
	public Vector3 Offset;
	public float EnableDelay;

	public string IconTag;
	public bool persistent;
	public SupportedTutorialKeys DisplayKey = SupportedTutorialKeys.none;
	public string IconName = string.Empty;
	private Transform tranny;
	private Transform myTranny;
	private Camera zeCam;
	private Transform UICam;
	private bool currentlyEnabled;
	public bool MiniMapTab;

	public Transform giveTranny()
	{
		return tranny;
	}

	public override void EnableNode ()
	{
		// Persistent holograms ignore node toggling. Only EnableInstant, DisableInstant or a map
		// press change them.
		if(persistent) return;
		Invoke ("DisableHologram", EnableDelay);
	}
	public override void DisableNode ()
	{
		if(persistent) return;
		Invoke ("EnableHologram", EnableDelay);
	}
	public override void Awaking ()
	{
		events_manager.onPlayerPressingMap += OnPlayerPressingMap;
	}

	public override void Destroying ()
	{
		events_manager.onPlayerPressingMap -= OnPlayerPressingMap;		
	}

	public override void Starting ()
	{
		GameObject zedOne = Instantiate (Objective) as GameObject;
		
		// The tooltip placer is attached, and added first if the prefab lacks one, only when
		// IconTag differs from the empty string.
		if(zedOne != null && IconTag != string.Empty)
		{
			if(!zedOne.GetComponent<PlaceToolTipOnIcon_scr>())
			{
				zedOne.AddComponent<PlaceToolTipOnIcon_scr>();
			}

			PlaceToolTipOnIcon_scr one = zedOne.GetComponent<PlaceToolTipOnIcon_scr>();
			one.IconTag = IconTag;
			one.IconName = IconName;
			one.Offset = new Vector2(Offset.x,Offset.y);
		}
		
		UICam = GameObject.FindGameObjectWithTag ("UICamera").transform;
		if (zedOne) {
			TutorialHologram one = zedOne.GetComponent<TutorialHologram>();
			one.SetText(HologramText, DisplayKey);
			tranny = zedOne.transform;
			tranny.parent = UICam;
		}
		
		myTranny = transform;
		zeCam = Camera.main;
		// Runs after tranny is assigned, because EnableHologram dereferences it without a null
		// check.
		if(persistent) EnableHologram();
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

	void OnPlayerPressingMap()
	{
		if(MiniMapTab == true && tranny != null) {
			// Measures against the static player position. A node 3 units from the player hides
			// the hologram, and one 5 units away leaves it shown.
			if(Vector3.Distance(myTranny.position, PlayerMovement.PlayerPosition) < 4f) DisableHologram(); 
		}
	}

	void Update()
	{
		// Skips all work when Starting produced no instance and left tranny null.
		if(tranny == null) return;
		if (!currentlyEnabled) {
			if(!tranny.gameObject.activeSelf)
			{			tranny.gameObject.SetActive(true);	
			}

			Vector3 Y = zeCam.WorldToScreenPoint (myTranny.position + Offset);
			
			Y = new Vector3(Y.x, Y.y, 30);
			tranny.localPosition = Y;
			
		} else {
			tranny.gameObject.SetActive(false);

		}
	}
	
	void DisableHologram()
	{
		currentlyEnabled = true;
		tranny.gameObject.SetActive(false);
	}
	
	void EnableHologram()
	{
		currentlyEnabled = false;
		tranny.gameObject.SetActive(true);
	}
}
