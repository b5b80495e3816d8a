/*
 * Models the story as chapters that own objectives, with story_storage holding both in static
 * dictionaries keyed by ID. On Awake, story_storage builds the tables and restores saved states
 * from WorldState. While enabled, it handles events_manager events by unlocking chapters,
 * completing objectives, saving each change and raising objectivesUpdated. Unlocking a chapter
 * gathers the objectives whose ChapterID matches and unlocks them, which can place minimap icons.
 * Completing an objective asks its chapter whether all its objectives are done, and a finished
 * chapter closes and may unlock the chapter named by its next ID. The scene nodes call
 * events_manager.chapterUnlocked and fill a message component with that chapter's objectives, all
 * of which relies on story_storage's Awake having filled the tables.
 */
using System.Collections.Generic;
using UnityEngine;

#region Story Chapter object
/// <summary>
/// Runtime state of one chapter: it starts unopened, becomes inprogress once unlocked, and becomes
/// closed when every gathered objective is finished.
/// </summary>
public class story_chapter
{
	public int ID;
	public string name;
	public storyStates currentState;
	public bool isPrimary;
	/// <summary>
	/// ID of the chapter unlocked when this one completes; 0 means none. In the tables below, only
	/// chapter 12 sets one, to 16.
	/// </summary>
	int next_chapter;
	public List<story_objective> objectives = new List<story_objective>();
	/// <summary>
	/// Narrator notification ID played on unlock; 0 means no line is played.
	/// </summary>
	int trigger_notification = 0;

    public string episode;

    /// <summary>
    /// Every chapter starts unopened; this form plays no notification on unlock.
    /// </summary>
    public story_chapter(int id, string theName, bool primary, int next, string ep)
	{
        this.ID = id;
		this.name = theName;
		this.isPrimary = primary;
		this.next_chapter = next;
        this.episode = ep;
		this.currentState = storyStates.unopened;
		this.trigger_notification = 0;
	}
	/// <summary>
	/// Same as the form above, but stores not as the notification that unlockChapter plays when it
	/// is non-zero.
	/// </summary>
	public story_chapter(int id, string theName, bool primary, int next, string ep, int not)
	{
		this.ID = id;
		this.name = theName;
		this.isPrimary = primary;
		this.next_chapter = next;
        this.episode = ep;
		this.currentState = storyStates.unopened;
		this.trigger_notification = not;
	}
	
	/// <summary>
	/// Only acts on an unopened chapter, so repeat calls and calls on restored in-progress or
	/// closed chapters do nothing.
	/// </summary>
	public void unlockChapter()
	{
		if(this.currentState == storyStates.unopened)
		{
			// The state changes before the event is raised, so a handler that calls unlockChapter
			// again for this chapter hits the guard above and returns.
			this.currentState = storyStates.inprogress;
			events_manager.chapterUnlocked(this.ID);
			if(this.trigger_notification != 0)
			{
				events_manager.narratorString(this.trigger_notification,4.0f, 1);
			}
            // Because loading is false, objectives that were already closed re-run their
            // completion in full and may complete this chapter right away.
            findObjectives(false);
            // An empty list keeps chapterComplete false, so such a chapter never closes through
            // checkCompletion.
            if(objectives.Count == 0)
                UnityEngine.Debug.Log("no objectives assigned to this chapter: "+this.name);
		}
	}
	/// <summary>
	/// Scans story_storage.objectives by ChapterID and appends each match to this chapter's list.
	/// With loading true, closed objectives close again without asking the chapter to check
	/// completion.
	/// </summary>
	public void findObjectives(bool loading)
	{
		List<story_objective> found = new List<story_objective>();
		foreach(story_objective obj in story_storage.objectives.Values)
		{
			if(obj.ChapterID == this.ID)
			{
				// Adds every objective before unlocking any. An objective already restored as closed
				// re-runs its completion, which removes its minimap icon.
				this.objectives.Add(obj);
				found.Add(obj);
			}
		}
		foreach(story_objective obj in found)
		{
			obj.unlockObjective(this, loading);
		}
        
	}

	/// <summary>
	/// Closes the chapter once chapterComplete agrees, raises chapterCompleted, then unlocks the
	/// next chapter if one is set. Example: when the last of objectives 15 to 19 and 28 closes,
	/// chapter 12 closes and chapter 16 is unlocked.
	/// </summary>
	public void checkCompletion()
	{
		if(chapterComplete())
		{
			this.currentState = storyStates.closed;
			events_manager.chapterCompleted(this.ID);
			// kick next chapter off?
			if(next_chapter != 0)
			{
				enableNextChapter();
			}
		}
	}

	/// <summary>
	/// Returns true only when the chapter has gathered at least one objective and none of them is
	/// unopened or inprogress. Every objective is logged because the loop never stops early.
	/// Example: chapter 3 with objectives 5 and 6 closed and 7 inprogress gives false.
	/// </summary>
	public bool chapterComplete()
	{	
        if(objectives.Count == 0)
        {
            return false;
        }
		bool completion = true;
		foreach(story_objective obj in objectives)
		{
			if(obj.GetState() == storyStates.inprogress || obj.GetState() == storyStates.unopened)
			{
				completion = false;
			}
			UnityEngine.Debug.Log(obj.description + " is currently " + obj.GetState() + " and completion is " + completion);
		}
		return completion;
	}
	
	/// <summary>
	/// Unlocks every chapter whose ID equals next_chapter; unlockChapter's guard makes this do
	/// nothing for a chapter that is already open or closed.
	/// </summary>
	public void enableNextChapter()
	{
		if(this.next_chapter == 0)
        {
			return;
        }
		foreach(story_chapter chapter in story_storage.chapters.Values)
		{
			if(chapter.ID == next_chapter)
			{
				chapter.unlockChapter();
			}
		}
	}
}
#endregion

/// <summary>
/// Scene node that, when enabled, reports chapterID as unlocked through events_manager and, at
/// start, loads that chapter's objectives into a Node_PlayMessages_scr on the same object.
/// </summary>
[AddComponentMenu("Dark Matter/Story/ChapterTrigger")]
public class story_chapterunlock : ObjectActionNode
{
	public int chapterID = 0;	
	/// <summary>
	/// The sibling message component found in Starting, or null when the object has none.
	/// </summary>
	Node_PlayMessages_scr msg;
	
	void playMessage()
	{
		events_manager.chapterUnlocked(chapterID);
	}
	public override void EnableNode ()
	{
		this.playMessage();
	}

	public override void DisableNode ()
	{
	}

	public override void Awaking ()
	{
	}

	/// <summary>
	/// Runs FillMSG only when a Node_PlayMessages_scr is attached. The objective table must already
	/// be built by story_storage's Awake, or no lines are found.
	/// </summary>
	public override void Starting ()
	{
		msg = GetComponent<Node_PlayMessages_scr>();
		if(msg != null)
		{
			FillMSG(msg, chapterID);
		}
	}

	
	public override void BreakNode ()
	{
	}

	public override void DisableInstant ()
	{
	}

	public override void EnableInstant ()
	{
	}

	/// <summary>
	/// Builds one line per objective whose ChapterID is checkThis, in the order
	/// story_storage.objectives enumerates them. Example: checkThis 3 gives NEW
	/// OBJECTIVE:#objective5, NEW OBJECTIVE:#objective6 and NEW OBJECTIVE:#objective7.
	/// </summary>
	void FillMSG(Node_PlayMessages_scr m, int checkThis)
	{
		System.Collections.Generic.List<string> gonnaWrite = new System.Collections.Generic.List<string>();
		foreach(story_objective obj in story_storage.objectives.Values)
		{
			if(obj.ChapterID == checkThis)
			{
				string target = "NEW OBJECTIVE:"+obj.description;
				gonnaWrite.Add(target);
			}
		}
		
		// With no matching objectives, the component keeps whatever EnablingMessages it already
		// had.
		if(gonnaWrite.Count == 0)
		{
			return;
		}
		 m.EnablingMessages = gonnaWrite.ToArray();
	}
}

/// <summary>
/// Same node as story_chapterunlock, except that enabling it reports nothing when the player
/// already has the Fire blueprint.
/// </summary>
public class story_chapterunlock_2_7_fire : ObjectActionNode
{
public int chapterID = 0;	
Node_PlayMessages_scr msg;

void playMessage()
{
	// Needs an object tagged thePlayer, carrying an Inventory component, at the moment the node is
	// enabled.
	if ( GameObject.FindGameObjectWithTag("thePlayer").GetComponent<Inventory>().HasBlueprint(blueprints.Fire))
		return;
	
	events_manager.chapterUnlocked(chapterID);
}
	public override void EnableNode ()
	{
		this.playMessage();
	}
	
	public override void DisableNode ()
	{
	}
	
	public override void Awaking ()
	{
	}
	
	public override void Starting ()
	{
		msg = GetComponent<Node_PlayMessages_scr>();
		if(msg != null)
		{
			FillMSG(msg, chapterID);
		}
	}
	
	
	public override void BreakNode ()
	{
	}
	
	public override void DisableInstant ()
	{
	}
	
	public override void EnableInstant ()
	{
	}
	
	void FillMSG(Node_PlayMessages_scr m, int checkThis)
	{
		System.Collections.Generic.List<string> gonnaWrite = new System.Collections.Generic.List<string>();
		foreach(story_objective obj in story_storage.objectives.Values)
		{
			if(obj.ChapterID == checkThis)
			{
				string target = "NEW OBJECTIVE:"+obj.description;
				gonnaWrite.Add(target);
			}
		}
		
		if(gonnaWrite.Count == 0)
		{
			return;
		}
		 m.EnablingMessages = gonnaWrite.ToArray();
	}
}

/// <summary>
/// Same node again, skipped when the player already has the AssaultRifle weapon.
/// </summary>
public class story_chapterunlock_2_7_rifle : ObjectActionNode
{
public int chapterID = 0;	
Node_PlayMessages_scr msg;

void playMessage()
{
	// Has the same need as the fire variant for a tagged player object with an Inventory.
	if ( GameObject.FindGameObjectWithTag("thePlayer").GetComponent<Inventory>().HasWeapon(DarkMatterEnums.Weapons.AssaultRifle))
		return;
	
	events_manager.chapterUnlocked(chapterID);
}
	public override void EnableNode ()
	{
		this.playMessage();
	}
	
	public override void DisableNode ()
	{
	}
	
	public override void Awaking ()
	{
	}
	
	public override void Starting ()
	{
		msg = GetComponent<Node_PlayMessages_scr>();
		if(msg != null)
		{
			FillMSG(msg, chapterID);
		}
	}
	
	
	public override void BreakNode ()
	{
	}
	
	public override void DisableInstant ()
	{
	}
	
	public override void EnableInstant ()
	{
	}
	
	void FillMSG(Node_PlayMessages_scr m, int checkThis)
	{
		System.Collections.Generic.List<string> gonnaWrite = new System.Collections.Generic.List<string>();
		foreach(story_objective obj in story_storage.objectives.Values)
		{
			if(obj.ChapterID == checkThis)
			{
				string target = "NEW OBJECTIVE:"+obj.description;
				gonnaWrite.Add(target);
			}
		}
		
		if(gonnaWrite.Count == 0)
		{
			return;
		}
		 m.EnablingMessages = gonnaWrite.ToArray();
	}
}

/// <summary>
/// One row of an objective list display, made of a bullet sprite and a text mesh assigned in the
/// inspector.
/// </summary>
public class story_log_objectiveLine : MonoBehaviour
{
	public tk2dSprite bullet;
	public tk2dTextMesh text;
	
	/// <summary>
	/// thecolour tints the bullet only when theIcon is true; with theIcon false the bullet is
	/// hidden and keeps its old colour. textColour always applies to the text.
	/// </summary>
	public void updateLine(string theline, Color thecolour, bool theIcon, Color textColour)
	{
		if(!theIcon)
		{
			bullet.renderer.enabled = false;
		}
		else
		{
			bullet.renderer.enabled = true;
			bullet.color = thecolour;
		}
		text.color = textColour;
		text.text = theline;
		// Commit makes tk2d rebuild the text mesh so the new string and colour show.
		text.Commit();
	}
}

#region story objective object
/// <summary>
/// One objective: its description key, owning chapter, level name and icon colour are fixed at
/// construction, while its state and minimap icon change at runtime.
/// </summary>
public class story_objective
{
	public int ID;
	public string description;
	public int ChapterID;
    public string foldable_string;
	/// <summary>
	/// Private so callers go through GetState and SetState; the full constructors start it as
	/// unopened.
	/// </summary>
	storyStates currentState;
	public string level_name;
	public Color IconColor;
	
	/// <summary>
	/// Prefab passed in by story_storage; the spawned copy is kept in minimapIcon so that
	/// completion can destroy it.
	/// </summary>
	GameObject minimapIconPrefab;
	GameObject minimapIcon;
	/// <summary>
	/// Set from outside through story_storage.SetObjectiveMinimapIconTransform. It must be set
	/// before unlockObjective runs, since the icon is only placed then.
	/// </summary>
	public Transform minimapIconPosition;
	public Vector3 minimapIconOffset;

	/// <summary>
	/// theName is the objective ID and theMission its chapter ID; this form chains to the full one
	/// with no fold group.
	/// </summary>
	public story_objective(int theName, string theDescription, int theMission, string level, Color theIcon, GameObject minimapIcon)
        : this(theName, theDescription, theMission, null, level, theIcon, minimapIcon)
    {
    }

	/// <summary>
	/// fold holds a group key shared by objectives of one chapter, for example #objective_group1
	/// for objectives 5, 6 and 7.
	/// </summary>
	public story_objective(int theName, string theDescription, int theMission, string fold, string level, Color theIcon, GameObject minimapIcon)
	{
        this.ID = theName;
		this.description = theDescription;
		this.ChapterID = theMission;
		this.level_name = level;
		this.IconColor = theIcon;
		this.currentState = storyStates.unopened;
		this.minimapIconPrefab = minimapIcon;
        this.foldable_string = fold;
	}

    /// <summary>
    /// Leaves every field at its default value.
    /// </summary>
    public story_objective()
    {
    }

	/// <summary>
	/// An unopened objective becomes inprogress, gets its icon and raises objectiveUnlocked. A
	/// closed one, as after restoring a save, runs completeObjective. An inprogress one is left
	/// alone.
	/// </summary>
	public void unlockObjective(story_chapter theParent, bool loading)
	{	
		if(this.currentState == storyStates.unopened)
		{
			this.currentState = storyStates.inprogress;
			
			if(minimapIconPrefab != null && minimapIconPosition != null)
			{
				// Takes x and y from the anchor, forces z to -2, then adds the offset. Example:
				// anchor (10, 5, 0) and offset (0, 1, 0) give (10, 6, -2).
				Vector3 position = new Vector3(this.minimapIconPosition.position.x, this.minimapIconPosition.position.y, -2f) + minimapIconOffset;
				minimapIcon = (GameObject)UnityEngine.Object.Instantiate(minimapIconPrefab, position, Quaternion.identity);
				minimapIcon.GetComponent<tk2dSprite>().color = IconColor;
				// The icon takes IconColor as its tint, and its sprite scale is set to one.
				minimapIcon.GetComponent<tk2dSprite>().scale = Vector3.one;
			}

			events_manager.objectiveUnlocked(this.ID);
            
		}
        else if (this.currentState == storyStates.closed)
        {
            // Passing loading through keeps a restore from triggering chapter completion.
            completeObjective(loading);
        }
	}
	
	/// <summary>
	/// Closes the objective, lets the chapter check completion unless the chapter is already closed
	/// or a save is being restored, then destroys any spawned icon. ChapterID must be a key in
	/// story_storage.chapters, or the indexer throws.
	/// </summary>
	public void completeObjective(bool loading)
	{
		UnityEngine.Debug.Log("completing objective "+this.description);
		this.currentState = storyStates.closed;
		if(story_storage.chapters[ChapterID].currentState != storyStates.closed && !loading)
		{
			story_storage.chapters[this.ChapterID].checkCompletion();
		}
        if (minimapIcon != null)
        {
            UnityEngine.Object.Destroy(minimapIcon);
        }
	}

	//! <summary>Get the State of the Objective</summary>
	public storyStates GetState()
	{
	    return this.currentState;
	}
	/// <summary>
	/// Writes the state directly, with no events and no icon changes; story_storage.Load uses it
	/// before chapters gather their objectives.
	/// </summary>
	public void SetState(storyStates newOne)
	{
	    this.currentState = newOne;
	}
}
#endregion

/* 
 * 	Episode 0 - Dreams
	Episode I - Awakening
	Episode II - Awareness
	Episode III - Evolution
	Episode IV - Reprisal
*/
public class story_storage : MonoBehaviour
{
	/// <summary>
	/// Episode titles stored in story_chapter.episode; checkEpisode compares them as plain strings.
	/// </summary>
	internal const string ep0 = "Episode 0 - Dreams";
	internal const string ep1 = "Episode I - Awakening";
	internal const string ep2 = "Episode II - Awareness";
	internal const string ep3 = "Episode III - Evolution";
	internal const string ep4 = "Episode IV - Reprisal";
	public string currentEpisode;

	public GameObject ObjectiveMinimapIcon;

	/// <summary>
	/// Icon tints handed to objectives in createObjectives and later applied to their minimap
	/// sprites.
	/// </summary>
	internal Color obj_green = new Color(0.388235f, 0.5529f, 0.388f);
	internal Color obj_magenta = new Color(0.4588f, 0.345f, 0.4588f);
	internal Color obj_orange = new Color(0.7294f, 0.3843f, 0.2745f);
	internal Color obj_red = new Color(0.5529f, 0.1882f, 0.2f);
	internal Color obj_yellow = new Color(0.796f, 0.6549f, 0.3568f);
	internal Color obj_teal = new Color(0.4352f, 0.5647f, 0.6274f);

    /// <summary>
    /// Shared by all instances; it stays null until a name is set, and GetCurrentChapterName shows
    /// Unknown meanwhile.
    /// </summary>
    private static string LastUnlockedChapterName = null;

	public delegate void noArgs();
	/// <summary>
	/// objectivesUpdated is raised after each handled chapter unlock or objective completion;
	/// episodeUpdated is raised by checkEpisode when the episode text changes.
	/// </summary>
	public event noArgs objectivesUpdated;
	public event noArgs episodeUpdated;

	/// <summary>
	/// Static tables keyed by the same number as each entry's ID field; Awake fills them, and
	/// story_chapter, story_objective and the scene nodes read them.
	/// </summary>
	public static Dictionary<int, story_chapter> chapters = new Dictionary<int, story_chapter>();
	public static Dictionary<int, story_objective> objectives = new Dictionary<int, story_objective>();

    // I think this is where all Dark Matter objectives are created.
	private void createObjectives()
	{
		// Cleared first so that a second Awake does not hit the exception Dictionary.Add throws on
		// a duplicate key.
		objectives.Clear();

#region Objectives Chapter 1
		objectives.Add(1, new story_objective(
			theName:(int)1, 
			theDescription:"#objective1", 
			theMission:(int)1, 
			level:"level_01-4", 
			theIcon:obj_green, 
			minimapIcon:ObjectiveMinimapIcon
		));
		
		objectives.Add(2, new story_objective(
			theName:(int)2, 
			theDescription:"#objective2", 
			theMission:(int)4, 
			level:"level_02-2", 
			theIcon:obj_green, 
			minimapIcon:ObjectiveMinimapIcon
		));
		
		objectives.Add(3, new story_objective(
			theName:(int)3, 
			theDescription:"#objective3", 
			theMission:(int)7, 
			level:"level_02-3", 
			theIcon:obj_orange, 
			minimapIcon:ObjectiveMinimapIcon
		));
		
		objectives.Add(4, new story_objective(
			theName:(int)4, 
			theDescription:"#objective4", 
			theMission:(int)2, 
			level:"level_01-4", 
			theIcon:obj_magenta, 
			minimapIcon:ObjectiveMinimapIcon
		));
		
		// Objectives 5, 6 and 7 share chapter 3 and one fold key, so chapter 3 closes only when
		// all three are done.
		objectives.Add(5, new story_objective(
			theName:(int)5, 
			theDescription:"#objective5", 
			theMission:(int)3,
			fold: "#objective_group1",
			level:"level_02-1", 
			theIcon:obj_red, 
			minimapIcon:ObjectiveMinimapIcon
		));

		objectives.Add(6, new story_objective(
			theName:(int)6, 
			theDescription:"#objective6", 
			theMission:(int)3, 
			fold: "#objective_group1",
			level:"level_02-1", 
			theIcon:obj_magenta, 
			minimapIcon:ObjectiveMinimapIcon
		));

		objectives.Add(7, new story_objective(
			theName:(int)7, 
			theDescription:"#objective7", 
			theMission:(int)3, 
			fold: "#objective_group1",
			level:"level_02-1", 
			theIcon:obj_yellow, 
			minimapIcon:ObjectiveMinimapIcon
       ));

		objectives.Add(8, new story_objective(
			theName:(int)8, 
			theDescription:"#objective8", 
			theMission:(int)5,
			level:"level_02-5",
			theIcon:obj_red, 
			minimapIcon: ObjectiveMinimapIcon
		));

		objectives.Add(9, new story_objective(
			theName:(int)9, 
			theDescription:"#objective9", 
			theMission:(int)5,
			level:"level_02-6",
			theIcon:obj_orange, 
			minimapIcon: ObjectiveMinimapIcon
		));

		objectives.Add(10, new story_objective(
			theName:(int)10, 
			theDescription:"#objective10", 
			theMission:(int)6,
			level:"level_02-5",
			theIcon:obj_magenta, 
			minimapIcon: ObjectiveMinimapIcon
		));

		objectives.Add(11, new story_objective(
			theName:(int)11, 
			theDescription:"#objective11", 
			theMission:(int)8,
			level:"level_02-1",
			theIcon:obj_yellow, 
			minimapIcon: ObjectiveMinimapIcon
		));

		objectives.Add(12, new story_objective(
			theName:(int)12, 
			theDescription:"#objective12", 
			theMission:(int)9,
			level:"level_01-1",
			theIcon:obj_orange, 
			minimapIcon: ObjectiveMinimapIcon
		));

		objectives.Add(13, new story_objective(
			theName:(int)13, 
			theDescription:"#objective13", 
			theMission:(int)10,
			level: "level_01-2",
			theIcon:obj_orange, 
			minimapIcon: ObjectiveMinimapIcon
		));

		objectives.Add(14, new story_objective(
			theName:(int)14, 
			theDescription:"#objective14", 
			theMission:(int)11,
			level:"level_01-4", 
			theIcon:obj_green, 
			minimapIcon: ObjectiveMinimapIcon
		)); 

		objectives.Add(15, new story_objective(
			theName:(int)15, 
			theDescription:"#objective15", 
			theMission:(int)12,
			fold: "#objective_group2", 
			level:"level_02-5",
			theIcon:obj_yellow, 
			minimapIcon: ObjectiveMinimapIcon
		));
		
		objectives.Add(16, new story_objective(
			theName:(int)16, 
			theDescription:"#objective16", 
			theMission:(int)12,
			fold: "#objective_group2", 
			level:"level_02-5",
			theIcon:obj_yellow, 
			minimapIcon: ObjectiveMinimapIcon
		));
		
		objectives.Add(17, new story_objective(
			theName:(int)17, 
			theDescription:"#objective17", 
			theMission:(int)12,
			fold: "#objective_group2", 
			level:"level_02-5",
			theIcon:obj_yellow, 
			minimapIcon: ObjectiveMinimapIcon
		));
		
		objectives.Add(18, new story_objective(
			theName:(int)18, 
			theDescription:"#objective18", 
			theMission:(int)12,
			fold: "#objective_group2", 
			level:"level_02-5",
			theIcon:obj_yellow, 
			minimapIcon: ObjectiveMinimapIcon
		));
		
		objectives.Add(19, new story_objective(
			theName:(int)19, 
			theDescription:"#objective19", 
			theMission:(int)12,
			fold: "#objective_group2", 
			level:"level_02-5",
			theIcon:obj_yellow, 
			minimapIcon: ObjectiveMinimapIcon
		));

		objectives.Add(20, new story_objective(
			theName:(int)20, 
			theDescription:"#objective20", 
			theMission:(int)16,
			level:"level_02-5",
			theIcon:obj_yellow, 
			minimapIcon: ObjectiveMinimapIcon
		));

        objectives.Add(21, new story_objective(
			theName:(int)21, 
			theDescription:"#objective21", 
			theMission:(int)13,
            level:"level_02-1_breaker_01",
			theIcon:obj_green, 
			minimapIcon: ObjectiveMinimapIcon
		));
        objectives.Add(22, new story_objective(
			theName:(int)22, 
			theDescription:"#objective22", 
			theMission:(int)14,
            level:"level_02-1_breaker_02",
			theIcon:obj_green, 
			minimapIcon: ObjectiveMinimapIcon
		));
        objectives.Add(23, new story_objective(
			theName:(int)23, 
			theDescription:"#objective23", 
			theMission:(int)15,
            level:"level_02-1_breaker_03",
			theIcon:obj_green, 
			minimapIcon: ObjectiveMinimapIcon
		));

        objectives.Add(24, new story_objective(
			theName: 24, 
			theDescription: "#objective24", 
			theMission: 17,
            level: "level_02-7",
			theIcon:obj_yellow, 
			minimapIcon: ObjectiveMinimapIcon
		));

        objectives.Add(25, new story_objective(
			theName: 25, 
			theDescription: "#objective25", 
			theMission: 18,
            level: "level_02-10",
			theIcon:obj_red, 
			minimapIcon: ObjectiveMinimapIcon
		));
        objectives.Add(26, new story_objective(
			theName: 26, 
			theDescription: "#objective26", 
			theMission: 19,
            level: "level_02-5",
			theIcon:obj_orange, 
			minimapIcon: ObjectiveMinimapIcon
		));
        objectives.Add(27, new story_objective(
			theName: 27, 
			theDescription: "#objective27", 
			theMission: 20,
            level: "level_02-5",
			theIcon:obj_orange, 
			minimapIcon: ObjectiveMinimapIcon
		));
        // Joins chapter 12's group, so chapter 12 needs six objectives: 15 to 19 and 28.
        objectives.Add(28, new story_objective(
            theName: 28,
            theDescription: "#objective28",
            theMission: 12,
            fold: "#objective_group2",
            level: "level_02-5",
            theIcon: obj_yellow,
            minimapIcon: ObjectiveMinimapIcon
        ));

#endregion

        // The training objective and chapter use 901 as both key and ID, apart from the 1 to 28
        // range.
        objectives.Add( 901, new story_objective(theName:(int)(901), theDescription:"#objective901", theMission:901, level:"level_training", theIcon:obj_green, minimapIcon:ObjectiveMinimapIcon) );
	}

    // This may be where all Dark Matter chapters/missions are created.
	private void createChapters()
	{
		// Cleared for the same duplicate-key reason as the objective table.
		chapters.Clear();

		// Training chapter; its episode is the literal Training rather than one of the episode
		// constants.
		chapters.Add( 901, new story_chapter(id:901, theName:"#chapter901", primary:true, next:0, ep:"Training" ));

		chapters.Add(1, new story_chapter(
			id: 1, 
			theName: "#chapter1", 
			primary: true, 
			next: 0,
            ep: ep1
		));
		chapters.Add(2, new story_chapter(
			id: 2, 
			theName: "#chapter2", 
			primary: true, 
			next: 0,
            ep: ep1
		));
		chapters.Add(3, new story_chapter(
			id: 3, 
			theName: "#chapter3", 
			primary: true, 
			next: 0,
            ep: ep1
		));
		chapters.Add(4, new story_chapter(
			id: 4, 
			theName: "#chapter4", 
			primary: true, 
			next: 0,
            ep: ep2
		));
		chapters.Add(5, new story_chapter(
			id: 5, 
			theName: "#chapter5", 
			primary: true, 
			next: 0,
            ep: ep2
		));
		chapters.Add(6, new story_chapter(
			id: 6, 
			theName: "#chapter6", 
			primary: true, 
			next: 0,
            ep: ep2
		));
		chapters.Add(7, new story_chapter(
			id: 7, 
			theName: "#chapter7", 
			primary: true, 
			next: 0,
            ep: ep2
		));
		chapters.Add(8, new story_chapter(
			id: 8, 
			theName: "#chapter8", 
			primary: true, 
			next: 0,
            ep: ep2
		));
		chapters.Add(9, new story_chapter(
			id: 9, 
			theName: "#chapter9", 
			primary: true, 
			next: 0,
            ep: ep1
		));
		chapters.Add(10, new story_chapter(
			id: 10, 
			theName: "#chapter10", 
			primary: true, 
			next: 0,
            ep: ep1
		));
		chapters.Add(11, new story_chapter(
			id: 11, 
			theName: "#chapter11", 
			primary: true, 
			next: 0,
            ep: ep1
		));
		// The only chapter with a follow-up: completing it unlocks chapter 16.
		chapters.Add(12, new story_chapter(
			id: 12, 
			theName: "#chapter12", 
			primary: true, 
			next: 16,
            ep: ep2
		));
		chapters.Add(13, new story_chapter(
			id: 13, 
			theName: "#chapter13", 
			primary: true, 
			next: 0,
            ep: ep2
		));
		chapters.Add(14, new story_chapter(
			id: 14, 
			theName: "#chapter14", 
			primary: true, 
			next: 0,
            ep: ep2
		));
        chapters.Add(15, new story_chapter(
			id: 15, 
			theName: "#chapter15", 
			primary: true, 
			next: 0,
            ep: ep2
		));
        chapters.Add(16, new story_chapter(
			id: 16, 
			theName: "#chapter16", 
			primary: true, 
			next: 0,
            ep: ep2
		));
        chapters.Add(17, new story_chapter(
			id: 17, 
			theName: "#chapter17", 
			primary: true, 
			next: 0,
            ep: ep2
		));
        chapters.Add(18, new story_chapter(
			id: 18, 
			theName: "#chapter18", 
			primary: true, 
			next: 0,
            ep: ep2
		));
        chapters.Add(19, new story_chapter(
			id: 19, 
			theName: "#chapter19", 
			primary: true, 
			next: 0,
            ep: ep2
		));
        chapters.Add(20, new story_chapter(
			id: 20, 
			theName: "#chapter20", 
			primary: true, 
			next: 0,
            ep: ep2
		));
	}

    // Here we go into our story event ID tables...
	void Awake()
	{
		// Objectives must exist before chapters, and both must exist before Load, because Load
		// restores objective states and then has each restored chapter gather them.
		createObjectives();
		createChapters();
        // Load runs inside Awake, before OnEnable subscribes this component, so events raised
        // while restoring do not reach its own handlers.
        Load();
	}

    /// <summary>
    /// Restores objective states first, with no side effects, so that restored chapters see them.
    /// Keys are the ID prefixed by objective or chapter, for example objective15 and chapter12.
    /// Chapters with no saved entry stay unopened and are not touched.
    /// </summary>
    private void Load()
    {
        foreach (story_objective obj in objectives.Values)
        {
            int savedState;
            if (WorldState.Instance.GetIntState("objective" + obj.ID, out savedState))
            {
                storyStates savedObj = (storyStates)savedState;
                obj.SetState(savedObj);
            }
        }
        foreach (story_chapter chap in chapters.Values)
        {
            int savedState;
            if (WorldState.Instance.GetIntState("chapter" + chap.ID, out savedState))
            {
                storyStates savedChap = (storyStates)savedState;
                chap.currentState = savedChap;
                // With loading true, closed objectives lose their icon without asking the chapter
                // to check completion, while unopened ones unlock and raise objectiveUnlocked.
                chap.findObjectives(true);
                // A single check then closes a chapter whose objectives were all saved as closed,
                // which may unlock its next chapter.
                chap.checkCompletion();
            }
        }
    }
    /// <summary>
    /// The enum is stored as its int value; Load casts it back.
    /// </summary>
    private void SaveChapter(story_chapter chapter)
    {
        WorldState.Instance.SaveIntState("chapter" + chapter.ID, (int)chapter.currentState);
    }
    private void SaveObjective(story_objective objective)
    {
        WorldState.Instance.SaveIntState("objective" + objective.ID, (int)objective.GetState());
    }


    /// <summary>
    /// The handlers are instance methods attached to static events, so OnDisable removes each one
    /// to stop a disabled or destroyed component from being called.
    /// </summary>
    void OnEnable()
    {
        events_manager.onUnlockingChapter += this.events_manager_onUnlockingChapter;
        events_manager.onCompletingObjective += this.events_manager_onCompletingObjective;
        events_manager.onUnlockingObjective += this.events_manager_onUnlockingObjective;
        events_manager.onCompletingChapter += events_manager_onCompletingChapter;        
    }

    /// <summary>
    /// chapters[name] throws for an unknown ID. After saving, the shown name becomes the first
    /// in-progress chapter in dictionary order; with none in progress, the previous name stays.
    /// </summary>
    void events_manager_onCompletingChapter(int name)
    {
        story_chapter chap = chapters[name];
        SaveChapter(chap);

        // Update chapter name.
        List<story_chapter> chapts = ActiveChapters();
        if (chapts.Count > 0) SetCurrentChapterName(chapts[0].name);
    }
    /// <summary>
    /// Saves the objective that matchObjective finds; matchObjective skips closed objectives.
    /// </summary>
    void events_manager_onUnlockingObjective(int name)
    {
        story_objective obj = matchObjective(name);
        SaveObjective(obj);
    }
	void OnDisable()
	{
		events_manager.onUnlockingChapter -= this.events_manager_onUnlockingChapter;
		events_manager.onCompletingObjective -= this.events_manager_onCompletingObjective;
		events_manager.onUnlockingObjective -= this.events_manager_onUnlockingObjective;
		events_manager.onCompletingChapter -= events_manager_onCompletingChapter;
	}
	
	/*
	 *  Story events are interesting.  
	 *  Should only ever be one chapter and its under-sequence objectives unlocked at once. (not true! we're doing overlapping chapters)
	 */
	void events_manager_onCompletingObjective(int name)
	{
		// A closed or unknown ID finds nothing and is skipped, but listeners still get
		// objectivesUpdated.
		story_objective targetObjective = matchObjective(name);
		if(targetObjective != null)
		{
			// Passing false lets this completion close the chapter and unlock the next one before
			// the save below.
			targetObjective.completeObjective(false);
            SaveObjective(targetObjective);
		}

        if (objectivesUpdated != null)

            objectivesUpdated();
	}
	
	/// <summary>
	/// An unknown ID throws at the indexer. The save and the name update run even when
	/// unlockChapter did nothing because the chapter was already open.
	/// </summary>
	void events_manager_onUnlockingChapter(int name)
	{	
        story_chapter chap = chapters[name];

        chap.unlockChapter();
        SaveChapter(chap);

        // Update chapter name.
        SetCurrentChapterName(chap.name);

        if (objectivesUpdated != null)
            objectivesUpdated();
	}
	
	/// <summary>
	/// Returns the chapter with this ID unless it is closed, and updates the episode from it on a
	/// match.
	/// </summary>
	private story_chapter matchChapter(int id)
	{
		story_chapter target = null;
		foreach(story_chapter chap in chapters.Values)
		{
			if(chap.ID == id && chap.currentState != storyStates.closed)
			{
				target = chap;
				checkEpisode(chap);
			}
		}
		return target;
	}
	
	/// <summary>
	/// Walks every chapter and that chapter's objectives by ChapterID, keeping the last match that
	/// is not closed, or null.
	/// </summary>
	private story_objective matchObjective(int id)
	{
		story_objective target = null;
		List<story_chapter> theChapters = AllChapters();
		foreach(story_chapter chap in theChapters)
		{
			List<story_objective> theObjectives = ChapterObjectives(chap);
			foreach(story_objective a in theObjectives)
			{
				if(a.ID == id && a.GetState() != storyStates.closed)
				{
					target = a;
				}
			}
		}
		return target;
	}
    
    // I think this was to let you find your objective in the array quickly.
    public static story_objective returnObjective(int id)
    {
        // Linear search that ignores state and returns the first match, or null when none matches.
        foreach (var a in objectives.Values)
        {
            if (a.ID == id )
                return a;            
        }

        return null;
    }


	/// <summary>
	/// Returns a new list of in-progress chapters in dictionary order; callers may change it
	/// without touching the table.
	/// </summary>
	public List<story_chapter> ActiveChapters()
	{
		List<story_chapter> tempChaps = new List<story_chapter>();
		foreach(story_chapter chap in chapters.Values)
		{
			if(chap.currentState == storyStates.inprogress)
			{
				tempChaps.Add(chap);
			}
		}
		return tempChaps;
	}
	
	/// <summary>
	/// Copies all chapters into a new list, whatever their state.
	/// </summary>
	public List<story_chapter> AllChapters()
	{
		List<story_chapter> tempChaps = new List<story_chapter>();
		foreach(story_chapter chap in chapters.Values)
		{
			tempChaps.Add(chap);
		}
		return tempChaps;
	}
	
	/// <summary>
	/// Filters the static table by ChapterID, so it works even for chapters that have not gathered
	/// their objectives yet.
	/// </summary>
	public static List<story_objective> ChapterObjectives(story_chapter chapter)
	{
		List<story_objective> tempObjs = new List<story_objective>();
		foreach(story_objective obj in objectives.Values)
		{
			if(obj.ChapterID == chapter.ID)
			{
				tempObjs.Add(obj);
			}
		}
		return tempObjs;
	}

	/// <summary>
	/// Switches currentEpisode to the chapter's episode and raises episodeUpdated whenever the two
	/// differ. Example: with currentEpisode set to ep1, chapter 4 (ep2) makes it ep2 and fires the
	/// event, while chapter 9 (ep1) changes nothing.
	/// </summary>
	public void checkEpisode(story_chapter chap)
	{
		if(currentEpisode == "none")
		{
			currentEpisode = chap.episode;
			episodeUpdated();
		}
		else if(currentEpisode != chap.episode) 
		{   
			currentEpisode = chap.episode;
			episodeUpdated();
		}
	}
	
	/// <summary>
	/// id must be a key in objectives, or the indexer throws. The new anchor and offset take effect
	/// the next time the objective unlocks; an icon already placed does not move.
	/// </summary>
	public void SetObjectiveMinimapIconTransform(int id, Transform t, Vector3 offset)
	{
		story_objective obj = objectives[id];
		if(obj != null)
		{
			obj.minimapIconPosition = t;
			obj.minimapIconOffset = offset;
		}
	}

    /// <summary>
    /// Get the name string of the current chapter.
    /// </summary>
    /// <returns>Current chapter name</returns>
    public static string GetCurrentChapterName()
    {
        return LastUnlockedChapterName != null ?
            LastUnlockedChapterName : "Unknown";
    }

    /// <summary>
    /// Set the name string of the current chapter.
    /// </summary>
    /// <param name="name">Name to set.</param>
    public static void SetCurrentChapterName(string name)
    {            
        LastUnlockedChapterName = name;
    }
}
