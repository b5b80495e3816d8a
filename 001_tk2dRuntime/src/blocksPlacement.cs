/*
 * On Start, scales its local position from screen fractions to pixels, then shifts it by half the
 * screen size to set its world position.
 */
using UnityEngine;

public class blocksPlacement : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // E.g. width 1280: x 0.25 gives 320, then 320 - 640 = -320; x -0.25 gives -320, then 640 -
        // 320 = 320.
        transform.localPosition = new Vector3(transform.localPosition.x * Screen.width, transform.localPosition.y * Screen.height, transform.localPosition.z);
        float xHorizontal; 
        if(transform.localPosition.x > 0){
            xHorizontal = transform.localPosition.x - Screen.width /2;
        }
        else{
            xHorizontal = (Screen.width)* .5f + transform.localPosition.x;
        }

        float yVertical;
        if (transform.localPosition.y > 0)
        {
            yVertical = transform.localPosition.y - Screen.height / 2;
        }
        else{
            yVertical = (Screen.height) / 2 + transform.localPosition.y;
        }

        transform.position = new Vector3(xHorizontal,yVertical,transform.position.z);
	}
}
