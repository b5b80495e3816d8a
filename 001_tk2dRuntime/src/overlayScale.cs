/*
 * Rescales a tk2dSprite on Start by the screen-to-reference ratio; e.g. a 1920x1080 screen against
 * 1280x720 multiplies the x and y scale by 1.5.
 */
using UnityEngine;

public class overlayScale : MonoBehaviour {
    private tk2dSprite thisSprite;

    public float orthoWidth = 1280;
    public float orthoHeight = 720;

    // Use this for initialization
    void Start() {
        thisSprite = GetComponent<tk2dSprite>();
        Vector3 result = new Vector3((Screen.width ) * thisSprite.scale.x / orthoWidth, (Screen.height) * thisSprite.scale.y / orthoHeight, thisSprite.scale.z);
        thisSprite.scale = result;
    }
}
