/*
 * Scrolls a ship map horizontally. It jumps to a level's node on map-press or zoom events, or
 * follows drag input passed in through ProcessInput and StoppedClicking.
 */
using UnityEngine;

public class ShipMapContainer : MonoBehaviour {
	
	public float magicValue = 1.2f;
	
	private Vector2 lastPos;
	private Transform tranny;
	private bool stoppedClicking = true;
	
	private ShipMapNode[] nodes;

    private void Awake(){
        tranny = transform;	
        // Nodes are gathered once, so only child nodes present and active at Awake are searched.
        nodes = GetComponentsInChildren<ShipMapNode>();
    }

	void OnEnable () {
		events_manager.onPlayerPressingMap += PlayerPressingMap;
		events_manager.ZoomInOnShipmap += ZoomInOnShipmap;
	}

	void ZoomInOnShipmap(string levelName) {
		foreach (var node in nodes) {
			if (node.MapName == levelName) {
				// Sets x to the negated node x; if several nodes share the name, the last one
				// wins.
				tranny.localPosition = new Vector3 (-node.transform.localPosition.x, tranny.localPosition.y, tranny.localPosition.z);
			}
		}
	}

	void PlayerPressingMap () 
    {
		tranny.localPosition = new Vector3 (-FindCurrentLevelTransform().localPosition.x, tranny.localPosition.y, tranny.localPosition.z) ;
	}

    Transform FindCurrentLevelTransform()
    {
        foreach (var node in nodes)
        {
            if (node.MapName == Application.loadedLevelName)
            {
                return node.transform;
            }
        }

        // With no node for the loaded scene, the container's own transform is returned, so its x
        // is negated: for example, 5 becomes -5.
        return tranny;
    }
	
	void OnDisable() {
		events_manager.onPlayerPressingMap -= PlayerPressingMap;
		events_manager.ZoomInOnShipmap -= ZoomInOnShipmap;
	}
	
	public void ProcessInput(Vector2 inputPosition){
		if (stoppedClicking) {
			stoppedClicking = false;
			lastPos = inputPosition;
		} else {
			Vector2 inputDiff = lastPos - inputPosition;
			// A drag from x 100 to 110 gives an inputDiff.x of -10 and moves the container by 12
			// with magicValue 1.2.
			tranny.Translate(-inputDiff.x * magicValue, 0, 0);
			lastPos = inputPosition;
		}
	}
	
	public void StoppedClicking (){
		stoppedClicking = true;
	}
	
}
