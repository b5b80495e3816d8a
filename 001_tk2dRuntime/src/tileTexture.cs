using UnityEngine;

public class tileTexture : MonoBehaviour {
	
	//Parameter to keep track of the offset
	public float horizontalSpeed;
	public float verticalSpeed;
	Vector2 theOffset;

	// Use this for initialization
	void Start () {
		// The step is fixed from the first frame's deltaTime, so later scrolling speed depends on
		// frame rate; vertical speed is scaled by 0.1.
		theOffset = new Vector2(horizontalSpeed*Time.deltaTime, verticalSpeed*.1f*Time.deltaTime);
	}
	
	// Update is called once per frame
	void Update () {
		renderer.material.mainTextureOffset += theOffset;
	}
}
