/*
 * Tests story chapters and objectives. Each instance resets the scene, clears the current chapter
 * name, adds the save manager and the story managers, and runs a frame. Chapter and Objective read
 * the static tables in story_storage by id. Progress comes from trigger nodes or directly from
 * events_manager. States are saved in WorldState as "chapter<id>" and "objective<id>" ints and are
 * reapplied whenever Managers builds the managers again.
 */
using UnityEngine;
using Xunit;

public class StoryTests
{
	GameObject managers;

	public StoryTests()
	{
		Scene.New();
		// The current chapter name is static, so a name left by an earlier test is cleared.
		story_storage.SetCurrentChapterName(null);
		Scene.SaveManager();
		Managers();
		Scene.Frames(1);
	}

	// The level's managers: the story tables and the objective positions.
	void Managers()
	{
		// Tests call this again after a load, to rebuild the managers from the saved state.
		managers = new GameObject("SceneManagers");
		managers.tag = "sceneManagers";
		managers.AddComponent<story_storage>();
		managers.AddComponent<ObjectiveManager>();
	}

	static storyStates Chapter(int id)
	{
		return story_storage.chapters[id].currentState;
	}

	static storyStates Objective(int id)
	{
		return story_storage.objectives[id].GetState();
	}

	[Fact]
	public void TriggersOpenAndCloseAChapterAndItsStateSurvivesASaveAndLoad()
	{
		var unlock = Scene.Node<story_chapterunlock>("ChapterTrigger");
		unlock.chapterID = 1;
		var done = Scene.Node<story_trigger_node>("ObjectiveTrigger");
		// This objective trigger completes objective 1, the only objective of chapter 1 here.
		done.GetComponent<story_trigger>().objectiveNumer = 1;
		Scene.Frames(1);

		Scene.Use(unlock);
		Assert.Equal(storyStates.inprogress, Chapter(1));
		Assert.Equal(storyStates.inprogress, Objective(1));
		Assert.Equal("#chapter1", story_storage.GetCurrentChapterName());

		Scene.Use(done);
		Assert.Equal(storyStates.closed, Chapter(1));
		Assert.Equal(storyStates.closed, Objective(1));

		scr_LoadSaveManager.Save("story");
		// Destroy takes effect at the end of the frame, so a frame runs before loading. Chapter 2
		// was never touched and stays unopened.
		UnityEngine.Object.Destroy(managers);
		WorldState.Instance.Clear();
		Scene.Frames(1);
		scr_LoadSaveManager.Load("story");
		Managers();

		Assert.Equal(storyStates.closed, Chapter(1));
		Assert.Equal(storyStates.closed, Objective(1));
		Assert.Equal(storyStates.unopened, Chapter(2));
	}

	[Fact]
	public void LastObjectiveOfAChapterClosesItAndOpensTheChapterAfterIt()
	{
		events_manager.chapterUnlocked(12);
		foreach (int id in new[] { 15, 16, 17, 18, 19 })
		{
			events_manager.objectiveCompleted(id);
		}
		Assert.Equal(storyStates.inprogress, Chapter(12));
		Assert.Equal(storyStates.unopened, Chapter(16));

		// Objectives 15 to 19 leave chapter 12 open; completing 28 closes it and opens chapter 16
		// with objective 20.
		events_manager.objectiveCompleted(28);

		Assert.Equal(storyStates.closed, Chapter(12));
		Assert.Equal(storyStates.inprogress, Chapter(16));
		Assert.Equal(storyStates.inprogress, Objective(20));
		Assert.Equal("#chapter16", story_storage.GetCurrentChapterName());
		int saved;
		Assert.True(WorldState.Instance.GetIntState("chapter16", out saved));
		Assert.Equal(storyStates.inprogress, (storyStates)saved);
	}

	[Fact]
	public void AChapterUnlockedAfterItsObjectiveWasDoneClosesAtOnce()
	{
		events_manager.objectiveCompleted(1);
		Assert.Equal(storyStates.closed, Objective(1));

		events_manager.chapterUnlocked(1);

		Assert.Equal(storyStates.closed, Chapter(1));
	}

	[Fact]
	public void ClosingAChapterNamesAChapterStillOpen()
	{
		// The current name follows the chapter unlocked last; when chapter 1 closes, it moves to
		// chapter 2, which is still open.
		events_manager.chapterUnlocked(2);
		events_manager.chapterUnlocked(1);
		Assert.Equal("#chapter1", story_storage.GetCurrentChapterName());

		events_manager.objectiveCompleted(1);

		Assert.Equal("#chapter2", story_storage.GetCurrentChapterName());
	}

	[Fact]
	public void LoadClosesAChapterSavedOpenWhoseObjectivesAreAllClosed()
	{
		// The managers are removed before the states are written, so building them again must
		// close chapter 3 from its saved objectives 5, 6 and 7 alone.
		UnityEngine.Object.Destroy(managers);
		Scene.Frames(1);
		WorldState.Instance.SaveIntState("chapter3", (int)storyStates.inprogress);
		foreach (int id in new[] { 5, 6, 7 })
		{
			WorldState.Instance.SaveIntState("objective" + id, (int)storyStates.closed);
		}

		Managers();

		Assert.Equal(storyStates.closed, Chapter(3));
	}
}
