/*
 * Drives the minimap camera over the map that mapBuilder builds. While minimized, it eases toward
 * the player's current map unit and narrows its field of view to that unit. Otherwise it jumps to
 * the centre of the map's extreme blocks and uses the whole-map field of view from Init. Init runs
 * when mapComplete fires, and each TransitionStarted on an object whose name contains "MapObject"
 * toggles minimized.
 */
using UnityEngine;
using System.Linq;
public class minimap_camera : MonoBehaviour {
	public float maxRangeFOV;
	private mapBuilder minimap;
	public Vector3 Position;
	public float distanceFromMap = 350;
	public float trackingSpeed = 10;
	private Transform tranny;
	private Camera cammy;
	private Vector3 currentPosition;

	public bool minimized { get; private set; }
	
	
	// Use this for initialization
	void Awake () {
		// Requires an object tagged "minimap_object" that carries a mapBuilder.
		minimap = GameObject.FindGameObjectWithTag("minimap_object").GetComponent<mapBuilder>();
		minimap.mapComplete += minimap_mapComplete;
		tranny = transform;
		cammy = camera;
		events_manager.TransitionCompleted += TransitionCompleted;
		events_manager.TransitionStarted += TransitionStarted;
		minimized = true;
	}

	void TransitionStarted (GameObject go)
	{
		if (go.name.Contains ("MapObject")) {
			minimized = !minimized;
		}
	}

	void TransitionCompleted (GameObject go)
	{
	}



	
	void OnEnable () {
		// Removing first keeps the handler from being added twice after Awake.
		minimap.mapComplete -= minimap_mapComplete;
		minimap.mapComplete += minimap_mapComplete;
	}

	void OnDisable () {
		minimap.mapComplete -= minimap_mapComplete;
	}

	void minimap_mapComplete ()
	{
		Init ();
		minimized = true;
	}

	void Init()
	{
		if(minimap.hasMap)
		{
			// Places the camera distanceFromMap in front of the map on z, keeping its current x
			// and y.
			transform.position = new Vector3(transform.position.x, transform.position.y, minimap.transform.position.z - distanceFromMap);
			maxRangeFOV = CalculateFieldOfView(0.5f * minimap.mapWidth * 0.5f, distanceFromMap, 0.2f);
			// The centre is the midpoint of the left and right x and of the bottom and top y. Left
			// 0 and right 100 give x 50.
			Position = new Vector3( minimap.leftMostBlock.x + (minimap.rightMostBlock.x - minimap.leftMostBlock.x) * 0.5f, minimap.bottomMostBlock.y + (minimap.topMostBlock.y - minimap.bottomMostBlock.y) * 0.5f,
											                        minimap.transform.position.z - distanceFromMap);
		}
	}


	private float CalculateFieldOfView(float o, float a, float margin)
	{
		// Returns the full angle in degrees for half-extent o at distance a, enlarged by margin.
		// For o 50, a 350 and margin 0.2 it gives 2·atan(60/350) ≈ 19.4.
		return (180f / Mathf.PI) * Mathf.Atan((o +(margin * o))/ (a)) * 2f;
	}

	void SetPosition()
	{
		Debug.Log ("herro0");
		if (minimap.hasMap) {
						Debug.Log ("herro1");
						if (minimized) {
							Debug.Log ("herro2");
										if (minimap.currentPlayerUnit != null ) {
				Debug.Log ("herro3");
											currentPosition = new Vector3 (minimap.currentPlayerUnit.transform.position.x, minimap.currentPlayerUnit.transform.position.y, minimap.transform.position.z - distanceFromMap);
											// Lerping by deltaTime times trackingSpeed covers a
											// fraction of the gap each frame, about 16% at 60 fps
											// with speed 10, so the camera eases in.
											tranny.position = Vector3.Lerp (transform.position, currentPosition, Time.deltaTime * trackingSpeed);
										}
						}
				else
						{
								tranny.position = Position;
						}
			}
		}

	void SetFieldOfView()
	{
				if (minimap.hasMap) {
						if (minimized) {
								if (minimap.currentPlayerUnit != null) {
										float o = minimap.currentPlayerUnit.box.width * 0.5f;
										float o2 = minimap.currentPlayerUnit.box.height * 0.5f;
										// Takes the larger half-extent, and margin 1 doubles it. A
										// 40×20 unit gives 2·atan(40/350) ≈ 13 degrees.
										float oz = Mathf.Max (o, o2);
										cammy.fieldOfView = CalculateFieldOfView (oz, distanceFromMap, 1f);
								}
						} else {
								cammy.fieldOfView = maxRangeFOV;
						}
				}
	}

	void Update()
	{
		Debug.Log ("herroprequel");
		SetPosition ();
		SetFieldOfView ();
	}
}
