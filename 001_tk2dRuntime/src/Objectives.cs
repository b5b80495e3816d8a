/*
 * Lays out one pooled chapter display per active chapter from story_storage, stacked downward from
 * a fixed top y, and adds each chapter to the minimap display. Both storage events reset the
 * minimap and rebuild the whole list. Start subscribes the first time because storage is still
 * unset when OnEnable first runs. Later OnEnable calls resubscribe and refresh, and OnDisable
 * unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Objectives : MonoBehaviour {

    public tk2dSlicedSprite background;
	public GameObject ChapterDisplayPrefab;
	private pooling_pool ChapterDisplayPool;
	
	private story_storage storage;
		
	private int chap_starting_y = 209;
	private int chap_base_height = 130;
	private int chap_progression_y = 152;
	
	private MinimapChapterDisplay_scr minijectives;
	
	// Use this for initialization
	void Start ()
	{
		storage = GameObject.FindGameObjectWithTag ("sceneManagers").GetComponent<story_storage> ();
		minijectives = GameObject.FindGameObjectWithTag ("TutorialMapObject").GetComponentInChildren<MinimapChapterDisplay_scr> ();
		storage.objectivesUpdated += storage_objectivesUpdated;
		storage.episodeUpdated += storage_episodeUpdated;
		
		ChapterDisplayPool = new pooling_pool (ChapterDisplayPrefab, 4);
		buildList ();
	}
	
	void OnEnable ()
	{
		if (storage) {
			storage.objectivesUpdated += storage_objectivesUpdated;
			storage.episodeUpdated += storage_episodeUpdated;
			storage_objectivesUpdated ();
		}
	}
	
	void OnDisable ()
	{
		if (storage) {
			storage.episodeUpdated -= storage_episodeUpdated;
			storage.objectivesUpdated -= storage_objectivesUpdated;
		}
	}
	void storage_episodeUpdated ()
	{
		minijectives.ResetDisplay ();
		buildList ();
	}

	void storage_objectivesUpdated ()
	{
		minijectives.ResetDisplay ();
		buildList ();
	}

	void buildList ()
	{
		// Hiding every pooled display first means an empty chapter list leaves nothing shown.
		ChapterDisplayPool.DisableAll ();
		List<story_chapter> availableChapters = storage.ActiveChapters ();
		int y = chap_starting_y;
		if (availableChapters.Count == 0)
			return;
		foreach (var chap in availableChapters) {
			var newObjectiveObject = ChapterDisplayPool.giveObject ();
			var newObjective = newObjectiveObject.GetComponent<ChapterDisplayUnit_scr> ();
			newObjective.transform.parent = (this.transform);
			newObjective.transform.localPosition = new Vector3 (0, y, -1);
			int height = newObjective.ConfigureContents (chap);
			// This reduces to y -= 22 + height: from 209, a chapter 130 high puts the next at 57,
			// and one 100 high puts it at 87.
			y -= chap_progression_y - (chap_base_height - height);
			
			minijectives.AddChapter (chap);
		}
	}
	
}
