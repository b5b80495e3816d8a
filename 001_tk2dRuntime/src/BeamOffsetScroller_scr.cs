using UnityEngine;

public class BeamOffsetScroller_scr : MonoBehaviour
{
    //The direction and speed in which the texture will scroll.
    public Vector2 OffsetSpeed;
    LineRenderer _line;

	// Use this for initialization
	void Start ()
	{
	    _line = this.GetComponent<LineRenderer>();
	}

	// Update is called once per frame
	void Update ()
	{
    
        //Scrolling the texture only works if it has the "Repeat" Wrap Mode.
        //Setting the texture offset to time * speed, creates a scrolling effect.
	    _line.materials[0].mainTextureOffset = OffsetSpeed * Time.time;
	}
}
