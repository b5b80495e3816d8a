/*
 * Instantiates theProp as a child on Awake, with no local rotation, placed at SpawnOffset (1.5
 * units along negative local z by default).
 */
using UnityEngine;

public class SpawnSubProp : MonoBehaviour {

	public GameObject theProp;
	public Vector3 SpawnOffset = new Vector3(0f,0f,-1.5f);
	
	// Use this for initialization
	void Awake () 
	{
		GameObject spawny = (GameObject)Instantiate(theProp);
		spawny.transform.parent = transform;
		spawny.transform.localRotation = Quaternion.Euler(Vector3.zero);
		spawny.transform.localPosition = SpawnOffset;
	}
}
