/*
 * Shows the collected logs from the player's inventory as a paged list of clickable entries, and
 * opens one shared reader for the entry that is clicked. Each time the tab is enabled it returns
 * to the first page and rebuilds the entries. It also rebuilds whenever an inventory update
 * concerns a collected log, and it hides the reader when the inventory panel closes. Every page
 * change destroys the current entry objects and instantiates fresh ones from the prefab, so
 * LogEntries holds only the entries of the visible page.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class InventoryLogTab : MonoBehaviour
{
    public GameObject NoLogsCollected;
    public tk2dTextMesh PageIndicator;
    public Transform EntriesAnchor;
    public GameObject LogEntryPrefab;
    public GameObject LogReaderPrefab;
    public InventoryLogArrow ButtonPrev;
    public InventoryLogArrow ButtonNext;

    /// <summary>
    /// Holds the entries instantiated for the current page; KillAllEntryButtons destroys and clears
    /// them before each rebuild.
    /// </summary>
    private List<InventoryLogEntry> LogEntries = new List<InventoryLogEntry>();
    private log_reader LogReaderInstance;
    private int CurrentPageZeroIndexed;
    public float ListYPadding = 20f;
    public int EntriesPerPage = 5;

    // Use this for initialization
    void Start ()
    {
        // One reader is created per tab and reused for every log; it starts hidden, and
        // ItemClicked shows it.
        var clone = Instantiate(LogReaderPrefab) as GameObject;
        clone.tag = string.Empty; // Disable distortion.
        clone.transform.parent = transform;
        clone.transform.localPosition = new Vector3(190, -190, transform.localPosition.z);
        LogReaderInstance = clone.GetComponent<log_reader>();
        clone.SetActive(false);
    }

    /// <summary>
    /// Unity calls OnEnable before Start on first activation, so the reader may not exist yet when
    /// these handlers first fire; the panel-change handler checks for that.
    /// </summary>
    void OnEnable()
    {
        CurrentPageZeroIndexed = 0;
        
        ReloadEntryButtons();

        events_manager.InventoryUpdate += OnInventoryUpdate;
        events_manager.CallInterfacePanelChange += OnCallInterfacePanelChanged;
    }

    void OnDisable()
    {
        KillAllEntryButtons();

        events_manager.InventoryUpdate -= OnInventoryUpdate;
        events_manager.CallInterfacePanelChange -= OnCallInterfacePanelChanged;	
    }

    /// <summary>
    /// There is no bounds check here: the arrows are shown only while a previous or next page
    /// exists, which keeps the index in range.
    /// </summary>
    private void ChangePage(int newPage)
    {
        CurrentPageZeroIndexed = newPage;
        ReloadEntryButtons();
    }

    public void NextPage()
    {
        ChangePage(CurrentPageZeroIndexed + 1);
    }

    public void PreviousPage()
    {
        ChangePage(CurrentPageZeroIndexed - 1);
    }

    public void ItemClicked(log currentLog) 
    {
        // A log without a subtitle uses the reader overload that takes no subtitle.
        if (currentLog.Subtitle == null) {
            LogReaderInstance.displayLog(currentLog.Title, currentLog.Message, currentLog.Lines);
        } else {
            LogReaderInstance.displayLog(currentLog.Title, currentLog.Subtitle, currentLog.Message,currentLog.Lines);	
        }
        LogReaderInstance.gameObject.SetActive(true);
    }

    #region Log Entries

    private void InitAllEntryButtons()
    {
        var inventory = PlayerManager.GetPlayerInventory();
        if (inventory == null) {
            return;
        }

        ReadOnlyCollection<CollectedLog> allLogs = inventory.GetAllLogs();
        // The "no logs" indicator is shown only when nothing has been collected.
        NoLogsCollected.SetActive(allLogs.Count == 0);
        float logEntryY = 0f;
        // The range for page p is [p*EntriesPerPage, (p+1)*EntriesPerPage), clipped to the log
        // count; with 12 logs and 5 per page, page 2 shows indices 10 and 11.
        for (int i = CurrentPageZeroIndexed * EntriesPerPage; i < allLogs.Count && i < (CurrentPageZeroIndexed + 1) * EntriesPerPage; i++) {
            log currentLog = allLogs[i].GetLog();
            var clone = Instantiate(LogEntryPrefab) as GameObject;
            var clonedInventoryLogEntry = clone.GetComponent<InventoryLogEntry>();
            var clonedClickAction = clone.GetComponent<InventoryLogClickIconAction>();
            var clonedMessenger = clone.GetComponent<DMObjectAccess>();
            clonedInventoryLogEntry.LogData = currentLog;
            clonedInventoryLogEntry.TitleLabel.text = currentLog.Title;
            clonedInventoryLogEntry.TitleLabel.Commit();
            clonedInventoryLogEntry.SubtitleLabel.text = currentLog.Subtitle;
            clonedInventoryLogEntry.SubtitleLabel.Commit();
            clonedClickAction.ParentTab = this;
            clonedMessenger.Message = " ";

            clone.transform.parent = EntriesAnchor;
            clone.transform.localPosition = new Vector3(0, logEntryY, 0);

            LogEntries.Add(clonedInventoryLogEntry);

            // Entries stack downward from the anchor: each next one starts below the previous
            // collider's height plus ListYPadding.
            logEntryY -= clone.collider.bounds.size.y;
            logEntryY -= ListYPadding;
        }

        // This is ceiling division: 12 logs at 5 per page give 2 + 1 = 3 pages, and 10 logs give
        // exactly 2.
        int pageCount = (allLogs.Count / EntriesPerPage) + (allLogs.Count % EntriesPerPage == 0 ? 0 : 1);

        // The escaped backslash separates the current page from the total, as in "2\3"; the text
        // is cleared when there are no logs.
        PageIndicator.text = allLogs.Count == 0 ? string.Empty : string.Format("{0}\\{1}", (CurrentPageZeroIndexed + 1).ToString(), pageCount.ToString());
        PageIndicator.Commit();

        if (CurrentPageZeroIndexed > 0) {
            ButtonPrev.gameObject.SetActive(true);
        } else {
            ButtonPrev.gameObject.SetActive(false);
        }

        // With zero logs pageCount is 0, so the next arrow is hidden as well.
        if (CurrentPageZeroIndexed < pageCount - 1) {
            ButtonNext.gameObject.SetActive(true);
        } else {
            ButtonNext.gameObject.SetActive(false);
        }
    }

    private void KillAllEntryButtons()
    {
        LogEntries.ForEach(x => Destroy(x.gameObject));
        LogEntries.Clear();
    }

    private void ReloadEntryButtons()
    {
        KillAllEntryButtons();
        InitAllEntryButtons();
    }

    #endregion

    #region On...

    private void OnInventoryUpdate(Item item, Inventory inventory)
    {
        // Other item kinds don't change this list, so only collected logs trigger a rebuild.
        if (item is CollectedLog) {
            ReloadEntryButtons();        
        }
    }

    private void OnCallInterfacePanelChanged(CallInterface.CallIFaceType type, bool opened)
    {
        // Closing the inventory also closes any open log, so the log is not still showing when the
        // panel reopens.
        if (type == CallInterface.CallIFaceType.Inventory && !opened && LogReaderInstance != null) {
            LogReaderInstance.gameObject.SetActive(false);
        }
    }

    #endregion
}
