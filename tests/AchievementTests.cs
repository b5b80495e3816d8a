using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AchievementTests : IDisposable
{
	/// <summary>
	/// Scene directory from Scene.New; the achievements file is the user name plus "_ach.db" inside
	/// it.
	/// </summary>
	readonly string dir;
	/// <summary>
	/// The handler stays subscribed across Restart, so one count covers progress made before and
	/// after a restart.
	/// </summary>
	int unlocks;

	public AchievementTests()
	{
		dir = Scene.New();
		Start();
		// Subscribed after the first Start, so only unlocks raised by the test bodies are counted.
		events_manager.AchievementUnlocked += OnUnlocked;
	}

	public void Dispose()
	{
		events_manager.AchievementUnlocked -= OnUnlocked;
		ForgetManager();
	}

	void OnUnlocked(string id, bool popup)
	{
		unlocks++;
	}

	// The manager is a process-wide singleton that the engine's Reset does not touch; a new start of
	// the game begins without it.
	static void ForgetManager()
	{
		// GetField returns null if the private field is renamed, and SetValue then throws a
		// NullReferenceException.
		typeof(ach_manager).GetField("_achman", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	// A start of the game: a fresh manager and the scene's loader.
	static void Start()
	{
		ForgetManager();
		Scene.Add<achievement_manager_loader>("Managers");
		// After this single frame the achievements are loaded, as the first test checks.
		Scene.Frames(1);
	}

	static void Restart()
	{
		// Reset does not touch the manager or the file on disk, so Start clears the manager and
		// the new one reloads from the file.
		PlayerLoop.Reset();
		Start();
	}

	static double Percent(string id)
	{
		return ach_manager.GetAchievementById(id).percentCompleted;
	}

	[Fact]
	public void LogSetReachesHundredOnceIsStoredAndReadBackOnNextStart()
	{
		Assert.IsType<DMSocialPlatform>(Social.Active);
		Assert.True(ach_manager.AreAchievementsLoaded());
		string file = Path.Combine(dir, Environment.UserName + "_ach.db");
		Assert.True(File.Exists(file));

		string[] logs = achievement_processor.UnfortunateSurvivorData.All;
		foreach (string log in logs) achievement_processor.UnfortunateSurvivor.SetProgressVarValue(log, 0);
		for (int i = 0; i < 3; i++) achievement_processor.UnfortunateSurvivor.SetProgressVarValue(logs[i], 1);
		// 37.5 is 3/8 × 100, so three logs set out of a set of eight.
		Assert.Equal(37.5, Percent(ach_manager.ACH_UNFORTUNATESURVIVOR));

		foreach (string log in logs) achievement_processor.UnfortunateSurvivor.SetProgressVarValue(log, 1);
		ach_manager.ReportProgress(ach_manager.ACH_UNFORTUNATESURVIVOR, 100);
		// The logs are completed and 100 is then reported, yet only one unlock event is raised.
		Assert.Equal(1, unlocks);
		// The stored block for "ach_unfortunate" must hold percent_complete "100" with no closing
		// brace in between.
		Assert.Matches("\"ach_unfortunate\"\\s*\\{[^}]*\"percent_complete\"\\s*\"100\"", File.ReadAllText(file));

		Restart();
		Assert.True(ach_manager.IsAchievementAchieved(ach_manager.ACH_UNFORTUNATESURVIVOR));
		Assert.False(ach_manager.IsAchievementAchieved(ach_manager.ACH_MADENGINEER));
	}

	[Fact]
	public void CountedAchievementReportsItsShareAndResumesFromTheStoredPercent()
	{
		new DMAchievementSimple(ach_manager.ACH_CRAWLBANE, 4).IncrementCount();
		// With a target of 4, one increment is 25 percent.
		Assert.Equal(25, Percent(ach_manager.ACH_CRAWLBANE));

		Restart();
		var crawlBane = new DMAchievementSimple(ach_manager.ACH_CRAWLBANE, 4);
		// The new instance resumes from the stored 25, so two more increments make 3 of 4, which
		// is 75.
		crawlBane.IncrementCount(2);
		Assert.Equal(75, Percent(ach_manager.ACH_CRAWLBANE));
		Assert.False(crawlBane.IsAchieved());
		crawlBane.IncrementCount();
		Assert.True(crawlBane.IsAchieved());
		// The one unlock comes from the fourth increment, after the restart.
		Assert.Equal(1, unlocks);
	}

	[Theory]
	[InlineData(-1)]
	[InlineData(100.5)]
	public void ProgressOutsideZeroToHundredIsRejected(double progress)
	{
		// xUnit's Throws needs exactly System.Exception, so a subclass would fail the test.
		Assert.Throws<Exception>(() => ach_manager.ReportProgress(ach_manager.ACH_BIGLIGHTS, progress));
		Restart();
		// After a restart the value is still 0, so the rejected report was never stored.
		Assert.Equal(0, Percent(ach_manager.ACH_BIGLIGHTS));
	}

	// The achievements screen as the menu holds it, switched off: the cell prefab (its text,
	// progress bar and bar container) and the page buttons.
	static AchievementsInterface AchievementsScreen()
	{
		var cell = Scene.Template<AchievementCellInterface>("achievements/cell").GetComponent<AchievementCellInterface>();
		cell.Text = Scene.Child("Text", cell.transform).AddComponent<tk2dTextMesh>();
		cell.ProgressBar = Scene.Child("Bar", cell.transform).AddComponent<tk2dSprite>();
		cell.ProgressBarContainer = Scene.Child("Container", cell.transform).AddComponent<tk2dSprite>();
		var screen = new GameObject("Achievements");
		// Kept inactive until the test turns it on, so the cell prefab and buttons are set before
		// the screen starts.
		screen.SetActive(false);
		var ui = screen.AddComponent<AchievementsInterface>();
		ui.cellPrefab = cell.gameObject;
		ui.PagePrevButton = Scene.Add<MeshRenderer>("Prev").gameObject;
		ui.PageNextButton = Scene.Add<MeshRenderer>("Next").gameObject;
		ui.PagePrevButton.AddComponent<BoxCollider>();
		ui.PageNextButton.AddComponent<BoxCollider>();
		return ui;
	}

	[Fact]
	public void ScreenShowsTheNamesAndDescriptionsOfItsFirstPage()
	{
		GameObject screen = AchievementsScreen().gameObject;
		screen.SetActive(true);

		var texts = screen.GetComponentsInChildren<AchievementCellInterface>().Select(c => c.Text.FormattedText).ToArray();
		Assert.Equal(8, texts.Length);
		Assert.Equal("Achievement skipping: Achievement skipping description", texts[0]);
		Assert.DoesNotContain(texts, x => x.Contains("#"));
	}

	[Fact]
	public void ProgressOnAnEarlierPageShowsThatPageWithTheBarMoved()
	{
		AchievementsInterface ui = AchievementsScreen();
		ui.gameObject.SetActive(true);
		// OrderBy puts false first, so this is the first visible achievement that is still locked,
		// the one page 1 leads with.
		var first = ach_manager.GetAchievements().Where(x => !x.hidden).OrderBy(x => x.IsUnlocked()).First();
		ui.PageForward();

		// Progress on page 1's first achievement while page 2 is shown.
		ach_manager.ReportProgress(first.id, 25);
		Scene.Frames(1);
		AchievementCellInterface cell = Assert.Single(ui.GetComponentsInChildren<AchievementCellInterface>(),
			c => c.Text.FormattedText.StartsWith(first.GetLocalizedName() + ":"));
		// The bar's x scale is 25 percent of its container's, checked to 5 decimal places.
		Assert.Equal(0.25f * cell.ProgressBarContainer.scale.x, cell.ProgressBar.scale.x, 5);
	}
}
