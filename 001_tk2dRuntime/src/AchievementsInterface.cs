/*
 * Builds a paged grid of achievement cells from the achievement manager's non-hidden achievements,
 * with locked ones first, and keeps their progress bars current. Awake sizes the cell array to
 * Rows*Columns. OnEnable either builds the table at once or waits for the AchievementsLoaded
 * event. RecreateTable destroys the old cells and calls AddAchievementCell for each visible entry;
 * that method places the cell, records its slot in achievementCellMap and fills in the bar, text
 * and icon. A progress event updates one bar through that map, or rebuilds from page one when an
 * achievement completes or is not on the shown page.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using System.Linq;
using System;

public class AchievementsInterface : MonoBehaviour {
	public GameObject cellPrefab;
	public GameObject PagePrevButton;
	public GameObject PageNextButton;
	/// <summary>
	/// Cells of the shown page by slot; slot n sits in column n % Columns and row n / Columns.
	/// </summary>
	private GameObject[] cells;
	
    /// <summary>
    /// Maps an achievement id to its slot in cells; only achievements on the current page appear
    /// here.
    /// </summary>
    private Dictionary<string, int> achievementCellMap = new Dictionary<string, int>();
    /// <summary>
    /// One-based page number; page p starts at entry (p-1)*Columns*Rows.
    /// </summary>
    private int currentPage = 1;
    /// <summary>
    /// Slot of the latest cell added; AddAchievementCell pre-increments it, so -1 makes the first
    /// cell slot 0.
    /// </summary>
    private int lastCellIndex = -1;
    /// <summary>
    /// True until the manager reports achievements loaded; it keeps the load event from rebuilding
    /// a table that OnEnable already built.
    /// </summary>
    private bool waitingOnAchievementSystem = true;
	
	public int Columns = 2;
	public int Rows = 4;
	public float CellWidth = 392f;
	public float CellHeight = 78f;
	
	public float XSpacing = 80f;
	public float YSpacing = 20f;
	
	public float XAdjust = 432f + 32f;
	public float YAdjust = 240f;
	public float IconX = -156f;
	public float IconY = -2f;
	
	void OnEnable()
	{
        // Builds immediately only when achievements are already loaded; otherwise the
        // AchievementsLoaded handler builds the table later.
        this.waitingOnAchievementSystem = !ach_manager.AreAchievementsLoaded();
        if (!this.waitingOnAchievementSystem) this.RecreateTable();

		events_manager.AchievementsLoaded += this.events_manager_AchievementsLoaded;
        events_manager.AchievementProgress += this.events_manager_AchievementProgress;
        events_manager.IngameMenuShown += this.events_manager_IngameMenuShown;
	}
	
	void OnDisable()
	{
		events_manager.AchievementsLoaded -= this.events_manager_AchievementsLoaded;
        events_manager.AchievementProgress -= this.events_manager_AchievementProgress;
        events_manager.IngameMenuShown -= this.events_manager_IngameMenuShown;
	}
	
    private void events_manager_AchievementsLoaded()
    {
		// we can stop waiting now
		if (this.waitingOnAchievementSystem && this.gameObject.activeSelf) RecreateTable();
		// Cleared even when the object is inactive; OnEnable recomputes the flag from the manager
		// anyway.
		this.waitingOnAchievementSystem = false;
    }

    private void events_manager_IngameMenuShown()
    {
        // menu is being shown while achievements are active, so close them
        if (this.GetComponent<CallInterface>().IsInActivePosition())
        {
            // Raises the same event as the achievements button, but only while this panel is open.
            events_manager.playerPressedAchievements();
        }
    }

	void Awake () 
	{
        this.cells = new GameObject[Rows * Columns];
	}
    
	void AddAchievementCell(IAchievement ach)
	{
		// The totals include spacing on both outer edges: with the defaults, width is 392*2 + 3*80
		// = 1024 and height is 78*4 + 5*20 = 412.
		float totalWidth = CellWidth * Columns + (Columns + 1) * XSpacing;
		float totalHeight = CellHeight * Rows + (Rows + 1) * YSpacing;
		
        var newCell = Instantiate(cellPrefab) as GameObject;
		int cellIndex = ++this.lastCellIndex;
        var c = cellIndex % Columns;
        var r = cellIndex / Columns;
        newCell.transform.parent = transform;
        // Centres each cell in its slot, centres the whole grid on the origin, then shifts it by
        // XAdjust and YAdjust; the negation makes rows run downward. With the defaults, slot 0
        // lands at x = 80 + 196 - 512 + 464 = 228 and y = -(20 + 39 - 206) + 240 = 387; slot 3
        // (column 1, row 1) lands at x = 700, y = 289.
        newCell.transform.localPosition = new Vector3(c * CellWidth + (c + 1) * XSpacing + CellWidth / 2f - totalWidth / 2f + XAdjust,
			-(r * CellHeight + (r + 1) * YSpacing + CellHeight / 2f - totalHeight / 2f) + YAdjust, -2f);
		
        this.cells[cellIndex] = newCell;
		// Must be set before UpdateAchievementProgressBar runs, because that method finds the cell
		// through this map.
		this.achievementCellMap[ach.id] = cellIndex;
		
		AchievementCellInterface cellInterface = newCell.GetComponent<AchievementCellInterface>();
		UpdateAchievementProgressBar(ach);
		
		// no updates while this achievement is showing, but at least it'll be up to date when next displayed.
		cellInterface.Text.textFunc = () =>	string.Format("{0}: {1}", ach.GetLocalizedName(), ach.GetLocalizedDescription());
		// The lambda keeps a reference to ach, so any later Commit rebuilds the string from its
		// current localized texts.
		cellInterface.Text.Commit();
        // The icon variant follows the unlock state at build time; a null result leaves the cell
        // with no icon.
        var newIcon = icon_manager.GetAchievementIcon(ach.id,ach.IsUnlocked()?icon_manager.AchIconType.Unlocked:icon_manager.AchIconType.Locked);
		if(newIcon != null)
		{
            var i = Instantiate(newIcon) as GameObject;
			// Stored on the cell so that RecreateTable can destroy it along with the cell.
			cellInterface.Icon = i;
	        i.transform.parent = newCell.transform;
	        i.transform.localPosition = new Vector3(IconX,IconY, -1f);
		}
	}
	
	void UpdateAchievementProgressBar(IAchievement ach)
	{
        // Precondition: ach.id must be in achievementCellMap, because the dictionary indexer
        // throws otherwise; the progress handler checks ContainsKey before calling this.
        var cell = cells[achievementCellMap[ach.id]];
        var cellInterface = cell.GetComponent<AchievementCellInterface>();

        if (ach.IsUnlocked())
        {
            cellInterface.ProgressBar.renderer.enabled = false;
            cellInterface.ProgressBarContainer.renderer.enabled = false;
        }else{
			var scale = cellInterface.ProgressBar.scale;
			// Bar width is the completed fraction of the container's x scale: 25 percent with a
			// container scale of 2 gives 0.5. Only x changes; y and z keep the bar's current
			// values.
			scale.x = (float)(ach.percentCompleted / 100d) * cellInterface.ProgressBarContainer.scale.x;
       		cellInterface.ProgressBar.scale = scale;
		}
	}
	
	void RecreateTable()
	{
		// destroy old GUI elements
		this.cells.Where(x => x != null).ToList().ForEach(delegate(GameObject cell){
			// Null slots left by a short page are filtered out; each cell's icon is destroyed
			// together with the cell.
			GameObject icon = cell.GetComponent<AchievementCellInterface>().Icon;
			if(icon != null)
				Destroy(icon);
			
			Destroy(cell);
		});
		
		this.cells.Initialize();
		// Clearing the map sends progress events for achievements from the old page into the
		// rebuild branch, so they never reach destroyed cells.
		this.achievementCellMap.Clear();
		// recreate table
		this.lastCellIndex = -1;
		// OrderBy on the bool puts locked achievements (false) before unlocked ones (true);
		// OrderBy is stable, so each group keeps the manager's order.
		var achievements = ach_manager.GetAchievements().Where(x => !x.hidden).OrderBy(x => x.IsUnlocked());
		
		var offset = (currentPage-1) * (Columns*Rows);
		// Adds at most eight cells per page and stops early on the last page: 19 visible
		// achievements give pages of 8, 8 and 3.
		for (int i= offset;i < offset + 8 && i < achievements.Count();i++){
			var ach = achievements.ElementAt(i);
			AddAchievementCell(ach);
		}
		
		// Hiding the previous button and turning off its collider on page 1 keeps PageBackward
		// from going below 1.
		if(currentPage == 1)
		{
			PagePrevButton.renderer.enabled = false;
			PagePrevButton.collider.enabled = false;
		}else
		{
			PagePrevButton.renderer.enabled = true;
			PagePrevButton.collider.enabled = true;
		}
		
		if(currentPage == GetMaxPages())
		{
			PageNextButton.renderer.enabled = false;
			PageNextButton.collider.enabled = false;
		}else
		{
			PageNextButton.renderer.enabled = true;
			PageNextButton.collider.enabled = true;
		}
	}
	
	private int GetMaxPages()
	{
		int cellCount = ach_manager.GetAchievements().Where(x => !x.hidden).Count();
		// Ceiling of count / 8: 16 gives 2 pages, 17 gives 3 and 0 gives 0.
		return cellCount / (8) + (cellCount % 8 == 0 ? 0 : 1);
	}
	
	public void PageForward()
	{
		// The upper bound depends on RecreateTable turning off the next button on the last page.
		currentPage++;
		RecreateTable();
	}
	
	public void PageBackward()
	{
		currentPage--;
		RecreateTable();
	}

    void events_manager_AchievementProgress(string id, double progress)
    {
        // A value of 100 means the achievement moved into the unlocked group, which changes the
        // sort order. An unknown id means it is not on the shown page. In either case the table is
        // rebuilt from page 1.
        if (progress == 100d || !achievementCellMap.ContainsKey(id))
        {
		    // element count has changed, recreate
            currentPage = 1;
            RecreateTable();
        }
        else
        {
            UpdateAchievementProgressBar(ach_manager.GetAchievementById(id));
        }
    }
}
