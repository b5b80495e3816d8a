/*
 * Ties this object to one story objective by subscribing to objective updates on the story_storage
 * of the object tagged sceneManagers. Each check spawns the icon prefab at this position plus
 * IconOffset when the objective is in progress and no icon exists yet. It also reports this
 * position to ObjectiveManager. activateThis raises the completion event and hides the spawned
 * icon.
 */
using UnityEngine;

public class story_trigger : MonoBehaviour {
	
	public int objectiveNumer;
	
	public Vector3 IconOffset;
	
	
	
	private story_storage story;
	private story_objective obj;
	private bool objectiveUnlocked = false;
	public GameObject theIcon;
	
	private GameObject _theIcon;
	
	void Start () {
		// Without an icon prefab the trigger never subscribes or checks, so ReturnObjective
		// returns null.
		if(theIcon != null) {
			story = GameObject.FindGameObjectWithTag("sceneManagers").GetComponent("story_storage") as story_storage;
			
			story.objectivesUpdated += CheckObj;
			
			CheckObj ();	
		}
	
	}
	
	
	void OnDestroy() {
		if(theIcon != null && story != null) {
			story.objectivesUpdated -= CheckObj;
			
		}
	}
	
	public void activateThis () {
			events_manager.objectiveCompleted(objectiveNumer);
		
		if(_theIcon != null) {
			_theIcon.SetActive(false);
		}
	}
	
	
	void CheckObj () {
		obj = story_storage.objectives[objectiveNumer];
		
		
		
		if (obj.GetState() == storyStates.inprogress && _theIcon == null) {
			AcquireIcon ();
		}
		
		GameObject.FindGameObjectWithTag("sceneManagers").GetComponent<ObjectiveManager>().SetObjectivePosition(obj.ID , gameObject.transform.position);
		
	}
	
	void AcquireIcon () {
		_theIcon = Instantiate(theIcon , transform.position + IconOffset , Quaternion.identity) as GameObject ;
	}
	
	public story_objective ReturnObjective () {
		return obj;
	}
}
