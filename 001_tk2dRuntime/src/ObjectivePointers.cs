/*
 * Shows one of four edge arrows pointing from the player toward the current objective. Each frame
 * it looks up the arrows by tag until the top one is found and hides all four. It then shows the
 * arrow for the larger axis of the player-to-objective offset. The player transform comes from the
 * player-starting event and the hint flag from the hints-changed event, seeded at start from the
 * saved "Hints" preference (default true). Nothing is shown when hints are off, there is no
 * objective, or the objective lies in another scene.
 */
using System;
using UnityEngine;

public class ObjectivePointers : MonoBehaviour {
	public ObjectiveManager ObjectiveManager;
	
	private ThisWaySprite Top;
	private ThisWaySprite Bottom;
	private ThisWaySprite Left;
	private ThisWaySprite Right;
	
	private Transform playerTransform;
	private bool intrusiveHints;
	
	void GrabPointers ()
	{
		// Only Top gates the lookup, so the tag searches repeat every frame until an up pointer
		// exists.
		if (Top == null) {
			var tO = GameObject.FindGameObjectWithTag ("UpPointer");
			if (tO != null)
				Top = tO.GetComponent<ThisWaySprite> ();
			
			var bO = GameObject.FindGameObjectWithTag ("DownPointer");
			if (bO != null)
				Bottom = bO.GetComponent<ThisWaySprite> ();
			
			var lO = GameObject.FindGameObjectWithTag ("LeftPointer");
			if (lO != null)
				Left = lO.GetComponent<ThisWaySprite> ();
			
			var rO = GameObject.FindGameObjectWithTag ("RightPointer");
			if (rO != null)
				Right = rO.GetComponent<ThisWaySprite> ();
		}	
	}
	
	void PlayerStarting (GameObject player)
	{
		playerTransform = player.transform;
	}
	
	void HintsChanged (bool enabled)
	{
		intrusiveHints = enabled;
	}
	
	// Use this for initialization
	void Start ()
	{
		events_manager.onPlayerStarting += new events_manager.playerDidSth (PlayerStarting);
		events_manager.HintsChanged += new events_manager.HintsChangedDelegate (this.HintsChanged);	
		intrusiveHints = IWPrefs.GetBool ("Hints", true);
	}
	
	void OnDestroy ()
	{
		events_manager.onPlayerStarting -= PlayerStarting;
		events_manager.HintsChanged -= HintsChanged;
	}
	
	// Update is called once per frame
	void Update ()
	{
		GrabPointers ();
		if (Top == null)
			return;
		
		Top.Hide ();
		Bottom.Hide ();
		Left.Hide ();
		Right.Hide ();
		
		if (ObjectiveManager.CurrentObjective == null || !intrusiveHints)
			return;
		
		if (Application.loadedLevelName != ObjectiveManager.CurrentObjective.Level)
			return;
		
		var dx = ObjectiveManager.CurrentObjective.Position.x - playerTransform.position.x;
		var dy = ObjectiveManager.CurrentObjective.Position.y - playerTransform.position.y;
		
		// if both are positive, i.e. upwards and to the right of the player
		if (dx > 0) {
			if (dy > 0) {
				if (Math.Abs (dx) > Math.Abs (dy))
					Right.Show (ObjectiveManager.CurrentObjective.Position);
				else
					Top.Show (ObjectiveManager.CurrentObjective.Position);
			} else {
				if (Math.Abs (dx) > Math.Abs (dy))
					Right.Show (ObjectiveManager.CurrentObjective.Position);
				else
					Bottom.Show (ObjectiveManager.CurrentObjective.Position);
			}
		} else {
			if (dy > 0) {
				if (Math.Abs (dx) > Math.Abs (dy))
					Left.Show (ObjectiveManager.CurrentObjective.Position);
				else
					Top.Show (ObjectiveManager.CurrentObjective.Position);
			} else {
				if (Math.Abs (dx) > Math.Abs (dy))
					Left.Show (ObjectiveManager.CurrentObjective.Position);
				else
					Bottom.Show (ObjectiveManager.CurrentObjective.Position);
			}
		}
	}
}
