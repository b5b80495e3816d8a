/*
 * Keeps a UI element over a world point, drifting by verticalSpeed per second from when it is
 * enabled. Update subtracts half the screen size, so on a 1920×1080 screen the point (960, 540)
 * maps to (0, offset).
 */
using UnityEngine;

public class notification_position_update : MonoBehaviour {

	internal Vector3 worldPos;
    public Vector3 verticalSpeed = Vector3.up;
    private Vector3 movementOffset = Vector3.zero;
    
	private void OnEnable()
	{
        movementOffset = Vector3.zero;
	    Vector3 initPos = Camera.main.WorldToScreenPoint(worldPos);
        transform.position = initPos;
    }

	// Update is called once per frame
	void Update () {
		Vector3 pos = Camera.main.WorldToScreenPoint(worldPos);
        movementOffset += verticalSpeed * Time.deltaTime;	

        pos = new Vector3(pos.x - Screen.width / 2, pos.y - Screen.height / 2 + movementOffset.y, transform.position.z);
		transform.position = pos;
	}
}
