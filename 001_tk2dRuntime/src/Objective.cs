/*
 * Registers this objective's Id with the story_storage on the "sceneManagers" object. It passes
 * MinimapPosition, which falls back to this object's own transform, along with Offset for the
 * minimap icon.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Story/ObjectiveTarget")]
public class Objective : MonoBehaviour 
{
	public Transform MinimapPosition;
	public int Id;
	public Vector3 Offset;
	// Use this for initialization
	void Start () 
	{

		story_storage L =  GameObject.FindGameObjectWithTag("sceneManagers").GetComponent<story_storage>();

		if(MinimapPosition == null)
		{
			MinimapPosition = transform;
		}

		if(MinimapPosition != null)
		{
			L.SetObjectiveMinimapIconTransform(Id, MinimapPosition, Offset);
		}
	}
}
