/*
 * Randomly rescales the object once at Start.
 */
using UnityEngine;

public class transformResize : MonoBehaviour {

	public Vector3 resizePercentages;
	
	// Use this for initialization
	void Start () {
		// x and z share one factor so they stay in proportion; 0.2 gives 0.8 to 1.2.
		float airSpeedReduction = Random.Range(-resizePercentages.x,resizePercentages.x);
		transform.localScale = new Vector3(transform.localScale.x*(1f+airSpeedReduction), transform.localScale.y*(1f+Random.Range(-resizePercentages.y,resizePercentages.y)), transform.localScale.z*(1f+airSpeedReduction));
	}
}
