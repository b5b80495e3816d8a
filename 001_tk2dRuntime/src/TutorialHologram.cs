/*
 * Lays out a tutorial hologram made of a text line, an optional key icon and a background sized to
 * cover both. Awake spawns the key icon under KeyIconAnchor. SetText stores the message and key
 * and turns on layout, and from then on Update repositions the key set and text and resizes the
 * background every frame, using the icon's current background width.
 */
using UnityEngine;

public class TutorialHologram : MonoBehaviour {
	public tk2dTextMesh DisplayLine;
	public tk2dSlicedSprite DaddySprite;
	public Transform KeyIconAnchor;
	public GameObject KeyIconPrefab;

	public bool RemoteControlled = true;
	public bool AlignHorizontally = true;

	private GameObject KeyIconGO;
	private KeyIcon KeyIconScr;
	private bool CanDisplay;
	// Use this for initialization
	void Awake () 
	{
		KeyIconGO = Instantiate(KeyIconPrefab) as GameObject;
		KeyIconScr = KeyIconGO.GetComponent<KeyIcon>();
		KeyIconGO.transform.parent = KeyIconAnchor;
		KeyIconGO.transform.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// Virtual so that subclasses can replace the layout. When RemoteControlled is off it returns
	/// early, CanDisplay stays false, and Update does nothing.
	/// </summary>
	public virtual void SetText(string theMessage, SupportedTutorialKeys k)
	{
		if(!RemoteControlled) return;
		zk = k;
		DisplayLine.text = theMessage;
		DisplayLine.Commit();
		CanDisplay = true; 

		// keyset is looked up only for a real key, so Update skips key placement when the key is
		// none.
		if(k != SupportedTutorialKeys.none) keyset = GetComponentInChildren< KeyIconSet_scr>();

		if(KeyIconScr == null)
		{
			Debugf.LogWarning("{0} - {1}", gameObject.name, transform.parent != null ? transform.parent.gameObject.name : "null");
		}

		KeyIconScr.transform.localPosition = new Vector3(KeyIconScr.BackgroundWidth() / 2f, KeyIconScr.transform.localPosition.y, KeyIconScr.transform.localPosition.z);
		
		// For example, an icon width of 40 gives KeyOff 50. With text 100 wide, the background
		// becomes 172 and sits at x = -86 + 11 + 25 = -50.
		float KeyOff = KeyIconScr.BackgroundWidth() + 10;

		DaddySprite.dimensions = new Vector2((DisplayLine.GetMeshDimensionsForString(theMessage)).x + 22 + KeyOff, DaddySprite.dimensions.y);

		if(AlignHorizontally)
		{
			DaddySprite.transform.localPosition = new Vector3(-DaddySprite.dimensions.x * 0.5f + 11 + KeyOff * 0.5f, DaddySprite.transform.localPosition.y, DaddySprite.transform.localPosition.z);
		}
	}

	private KeyIconSet_scr keyset;
	private SupportedTutorialKeys zk;
	// Update is called once per frame
	void Update () 
	{
		if(!CanDisplay) return;
		float KeyOff = KeyIconScr.BackgroundWidth();

		if(zk != SupportedTutorialKeys.none && keyset != null) 
		{		
			keyset.SetKey(zk);
			keyset.transform.localPosition = new Vector3(KeyOff * 0.5f + 6,
			                                        keyset.transform.localPosition.y,
			                                        keyset.transform.localPosition.z);
	
			DisplayLine.transform.localPosition = new Vector3(KeyOff + 10,
			                                        DisplayLine.transform.localPosition.y,
			                                        DisplayLine.transform.localPosition.z);
		}
		
		// Update repeats the sizing from SetText with the live icon width and text, so later
		// changes to either are followed.
		float KeyOff2 = KeyOff + 10;

		DaddySprite.dimensions = new Vector2((DisplayLine.GetMeshDimensionsForString(DisplayLine.text)).x + 22 + KeyOff2, DaddySprite.dimensions.y);
		
		if(AlignHorizontally)
		{
		DaddySprite.transform.localPosition = new Vector3(-DaddySprite.dimensions.x * 0.5f + 11 + KeyOff2 * 0.5f, DaddySprite.transform.localPosition.y, DaddySprite.transform.localPosition.z);
		
		}

	}
}
