/*
 * Makes a world object show its diary log in the shared log_reader when activated, and close it on
 * a second activation. Start resolves logCode to an entry in log_storage.logs. Opening records the
 * log in the player's Inventory, fills the reader and sets achievement progress. While open,
 * Update closes it if a UI panel opens or the player moves beyond autoCloseDistance, and otherwise
 * keeps the reader over the object on screen. acs.Message shows the close prompt while open and
 * the title otherwise.
 */
using System.Globalization;
using UnityEngine;

public class log_PDA : DMObjectAction
{
    public int logCode;
    public float autoCloseDistance = 5f;
    private log theLog;
    private log_reader theReader;
    private bool currentlyOpen;
    private Transform thePlayer;
    private Camera zeCam;
    private Transform UICameraTransform;

    private void OnEnable()
    {
        events_manager.onPlayerStarting += HandleEvents_manageronPlayerStarting;
        events_manager.LocalizationDataReloaded += OnLocalizationDataReloaded;
    }

    private void OnDisable()
    {
        events_manager.onPlayerStarting -= HandleEvents_manageronPlayerStarting;
        events_manager.LocalizationDataReloaded -= OnLocalizationDataReloaded;
    }

    /// <summary>
    /// thePlayer is only set by this event; until it fires, the distance check in Update is
    /// skipped.
    /// </summary>
    void HandleEvents_manageronPlayerStarting(GameObject thisPlayer)
    {
        thePlayer = thisPlayer.transform;
    }

    void OnLocalizationDataReloaded()
    {
        if (currentlyOpen)
        {
            UpdateLogDisplay();
        }
    }

    void Start()
    {
        theLog = grablognumber(logCode);
        zeCam = Camera.main;
		
		// theLog stays null when no entry has ID logCode, and the prompt then keeps its previous
		// text.
		if(theLog != null) {
			acs.Message = theLog.Title;
		}
    }

    private void giveLogToPlayer()
    {
        GameObject p = GameObject.FindGameObjectWithTag("thePlayer");
        if (p)
        {
            Inventory inv = p.GetComponent<Inventory>();
            if (inv)
            {
                inv.AddCollectedLog(new CollectedLog() { LogID = theLog.ID});
            }
        }
    }

    public override void activateThis(bool beenHit)
    {
        if (!currentlyOpen)
        {
            base.activateThis(false);

            // The reader is found by tag once and parented under the UI camera, so the pixel
            // coordinates Update writes to its localPosition are in that camera's space.
            if (theReader == null)
            {
                GameObject a = GameObject.FindWithTag("logReader");
                theReader = a.GetComponent<log_reader>();
                theReader.transform.parent = FindUICamera();
            }

            giveLogToPlayer();
            UpdateLogDisplay();
            currentlyOpen = true;
            acs.Message = "#close_log";
            

			
            // Codes 1–8, 9–16 and 17–24 feed three achievements, keyed by the code as an
            // invariant-culture string; code 12 sets MadEngineer's "12" to 1.
            if (logCode >= 1 && logCode <= 8)
            {
                achievement_processor.UnfortunateSurvivor.SetProgressVarValue(logCode.ToString(CultureInfo.InvariantCulture), 1);
            }
            if (logCode >= 9 && logCode <= 16)
            {
                achievement_processor.MadEngineer.SetProgressVarValue(logCode.ToString(CultureInfo.InvariantCulture), 1);
            }
            if (logCode >= 17 && logCode <= 24)
            {
                achievement_processor.SemperFodder.SetProgressVarValue(logCode.ToString(CultureInfo.InvariantCulture), 1);
                
            }
        }
        else
        {
            ShutDown();
        }
    }

    private Transform FindUICamera()
    {
        if (UICameraTransform == null)
        {
            GameObject uiCamGO = GameObject.FindGameObjectWithTag("UICamera");
            UICameraTransform = uiCamGO.transform;
        }
        return UICameraTransform;
    }

    void UpdateLogDisplay()
    {
        // The id-only log constructor always supplies a subtitle key, so the three-argument
        // overload is reached only for logs built with a null subtitle.
        if (theLog.Subtitle == null)
        {
            theReader.displayLog(theLog.Title, theLog.Message, theLog.Lines);
        }
        else
        {
            theReader.displayLog(theLog.Title, theLog.Subtitle, theLog.Message, theLog.Lines);
        }
    }

    void Update()
    {
        if (currentlyOpen)
        {
            if (UIManager.IsAnyPanelOpen())
            {
                ShutDown();
            }
            // If we've walked away from the terminal
            else if (thePlayer && Vector3.Distance(thePlayer.position, transform.position) > autoCloseDistance)
            {
                ShutDown();
            }
            else if (zeCam != null)
            {
                // The object's screen point in pixels becomes the reader's local position, with
                // depth fixed at 30.
                Vector3 childpos = zeCam.WorldToScreenPoint(transform.position);
                childpos = new Vector3(childpos.x, childpos.y, 30);

                theReader.transform.localPosition = new Vector3(childpos.x, childpos.y, 30);
            }
        }
    }

    log grablognumber(int number)
    {
        log theLog = null;

        // Scans every entry without stopping, so with duplicate IDs the last match wins.
        foreach (log theQuery in log_storage.logs)
        {
            if (theQuery.ID == number)
            {
                theLog = theQuery;
            }
        }

        return theLog;
    }

    void ShutDown()
    {
        currentlyOpen = false;
		
        if(theLog != null) {
			acs.Message = theLog.Title;
		}

        theReader.goAway();
    }
}
