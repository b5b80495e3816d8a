/*
 * Copies the required AddGizmoBox's size into Size when Start runs.
 */
using UnityEngine;

[RequireComponent(typeof(AddGizmoBox))]
public class HideSpot : MonoBehaviour {	
	
	void Start () 
	{
		AddGizmoBox rx = GetComponent<AddGizmoBox>();
		Size = rx.size;
	}

	public Vector3 Size {get; set;}
}
