using UnityEngine;

public class cameraHeight : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Half the screen height in integer division, so one world unit equals one pixel. For
        // example, 720 gives 360.
        camera.orthographicSize = (Screen.height)/2;
	}
}
