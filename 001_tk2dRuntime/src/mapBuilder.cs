/*
 * Collects every MapUnit in the scene at Start, records the extreme blocks on each side, and fires
 * mapComplete when at least one unit exists. Each frame it finds the unit containing the player,
 * flags that unit as the player block, clears the previous one and fires playerTileChanged. The
 * player transform comes from the "thePlayer" tag at Start, or from the player-starting event
 * while enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class mapBuilder : MonoBehaviour {
	public delegate void mapEventz();
	public event mapEventz mapComplete;
	public event mapEventz playerTileChanged;

	public List<MapUnit> mapUnits = new List<MapUnit>();
	public MapUnit currentPlayerUnit;
	internal Transform thePlayer;

	public float mapWidth;
	public float mapHeight;
	/// <summary>
	/// The extremes start at opposite infinities, so the first unit checked replaces each of them.
	/// </summary>
	public Vector3 leftMostBlock = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
	public Vector3 rightMostBlock = new Vector3(-float.MaxValue, -float.MaxValue, -float.MaxValue);
	public Vector3 topMostBlock = new Vector3(-float.MaxValue, -float.MaxValue, -float.MaxValue);
	public Vector3 bottomMostBlock = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
	public bool hasMap = true;
	public float playerHeightAdjustment;

	// Use this for initialization
	void Awake () {
		mapWidth = 0;
		mapHeight = 0;



	}

	void OnEnable () {
		events_manager.onPlayerStarting += events_manager_onPlayerStarting;
	}

	void events_manager_onPlayerStarting (GameObject thisPlayer)
	{
		thePlayer = thisPlayer.transform;
	}

	void OnDisable()
	{
		events_manager.onPlayerStarting -= events_manager_onPlayerStarting;
	}

	void Start()
	{
		foreach (MapUnit thisOne in  FindObjectsOfType(typeof(MapUnit)).Cast<MapUnit>()) {
			mapUnits.Add(thisOne);
			checkBounds(thisOne.box);
		}

		if (mapUnits.Count == 0) {
			hasMap = false;
		}
		else {
			hasMap = true;
		}

		// Fires once during Start. Only listeners subscribed before then, such as in their Awake,
		// receive it.
		if(hasMap && mapComplete != null)
		{
			mapComplete();
		}


		if (GameObject.FindGameObjectWithTag ("thePlayer")) {
			thePlayer = GameObject.FindGameObjectWithTag ("thePlayer").transform;
		}

	}

	void Update()
	{
		if(thePlayer != null && hasMap)
		{
			PlayerPosition(thePlayer.position);
		}
	}
	private void checkBounds(MapUnit.AABB thisOne)
	{
		if(thisOne.xmin < leftMostBlock.x)
		{
			// Each extreme stores its edge coordinate plus the centre on the other axis. A box
			// with xmin 0, ymin 10 and height 4 gives (0, 12, 0).
			leftMostBlock = new Vector3(thisOne.xmin, thisOne.ymin + thisOne.height * 0.5f, 0);
		}

		if(thisOne.xmax > rightMostBlock.x)
		{
			rightMostBlock = new Vector3(thisOne.xmax,  thisOne.ymin + thisOne.height * 0.5f, 0);
		}

		if(thisOne.ymin < bottomMostBlock.y)
		{
			bottomMostBlock = new Vector3 (thisOne.xmin + thisOne.width * 0.5f, thisOne.ymin, 0);
			}

		if(thisOne.ymax > topMostBlock.y)
		{
			topMostBlock = new Vector3 (thisOne.xmin + thisOne.width * 0.5f, thisOne.ymax, 0);
			}
		}

	public void setCurrent(MapUnit thisBlock)
	{

	}
	public void PlayerPosition(Vector3 playerPos)
	{
		foreach (MapUnit thisOne in mapUnits) {
			// The height adjustment raises the sample point. The loop does not stop at the first
			// match, so the last containing unit in the list ends up as current.
			if(thisOne.box.containsObject(playerPos.x, playerPos.y + playerHeightAdjustment))
			{
				if(thisOne != currentPlayerUnit)
				{
					if(currentPlayerUnit != null)
					currentPlayerUnit.SetPlayerBlock(false);
					thisOne.SetPlayerBlock(true);	
					currentPlayerUnit = thisOne;

					if(playerTileChanged != null)
					{
						playerTileChanged();
					}
				}
			}
		}
	}

	public float ReturnMapUnitHeight(Vector3 position)
	{
		foreach (MapUnit thisOne in mapUnits) {
			if(thisOne.box.containsObject(position.x, position.y))
			{
				MapUnit.AABB tmpBox = thisOne.box;
				// ymin plus the span equals ymax, so a box from 10 to 14 returns 14. A point
				// outside every unit returns its own y.
				float heighty = tmpBox.ymin + (tmpBox.ymax - tmpBox.ymin);
				return heighty;
			}
		}
		return position.y;
	}

	public bool IconCurrentlyVisible(Vector3 position)
	{
		foreach (MapUnit thisOne in mapUnits) {
			if(thisOne.box.containsObject(position.x, position.y))
			{
				// Visibility follows the containing unit's renderer. A point in no unit is
				// reported hidden.
				return thisOne.renderer.enabled;
			}
		}
		return false;
	}
}
