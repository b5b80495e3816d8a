/*
 * On start, reparents under this object every Light whose GameObject name contains "flare" in any
 * letter case, along with one object found by name, so they all move with this transform.
 */
using UnityEngine;

public class bigcutStealFlaresForSelf : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// FindObjectsOfType returns only active objects, so inactive flares are not moved.
		Light[] Flares = FindObjectsOfType(typeof(Light)) as Light[];
		System.Array.ForEach<Light>(Flares,
				x => { 
				if (x.gameObject.name.ToLower().Contains("flare"))
				{
					x.transform.parent = this.transform;}
				} );
		GameObject.Find("wavy_sparkly_shit_test_3").transform.parent = this.transform;
	}
}
