/*
 * Detaches this object at Start but keeps following its former parent each physics step. The
 * position is flattened to z 0, the object is yawed 0 or 180 degrees according to the player's
 * last orientation, and it is rolled by the negated aim angle converted from radians.
 */
using UnityEngine;

public class flashlightOrientation : MonoBehaviour
{
    Transform tranny;
    Transform originalTranny;

    float orientation;

	void Start () 
    {
        tranny = transform;
        originalTranny = transform.parent;
        transform.parent = null;
	}
	
	void FixedUpdate () 
    {
        if (PlayerMovement.lastOrientation == -1)
        {
            orientation = 0;
        }
        else
        {
            orientation = 180;
        }

        tranny.position = new Vector3(originalTranny.position.x, originalTranny.position.y, 0);
        tranny.eulerAngles = new Vector3(0, orientation, -PlayerAnimation.aimAngle * Mathf.Rad2Deg);
	}
}
