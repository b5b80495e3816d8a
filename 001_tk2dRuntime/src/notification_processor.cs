using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays queued narrator messages one at a time. Each message is typed one character per frame
/// while its audio clip, or an estimated duration, runs.
/// </summary>
public class notification_processor : MonoBehaviour
{
    public AudioClip noNarrationEffect;
    tk2dTextMesh notificationText;
    float nextMessageTime;

    private Queue<NotificationDisplay> messagequeue = new Queue<NotificationDisplay>();
    private NotificationDisplay CurrentMessage = new NotificationDisplay();

    private bool notificationTextEnabled = OptionSubtitles.SubsEnabled;

    public float TimePerKey = 0.033f; //used to estimate how long a message needs to be displayed if it doesn't have audio
    private float PersistenceWithoutAudioMultiplier = 3; //used to make messages without audio stay longer
    private float pauseStartTime;

    void Awake()
    {
        events_manager.LocalizationDataReloaded += OnLocalizationDataReloaded;
    }

    void OnDestroy()
    {
        events_manager.LocalizationDataReloaded -= OnLocalizationDataReloaded;
    }

    void OnLocalizationDataReloaded()
    {
        PrecacheClips();
    }

	void OnEnable()
	{
        events_manager.youShouldKnow += events_manager_youShouldKnow;
        events_manager.onUsingWrongEffect += wrongAmmo;
        events_manager.onNotificationAddEvent += notificationAdd;
        events_manager.SubtitleOptionChange += OnSubtitleOptionChange;
		events_manager.PauseStateChanged += OnPauseStateChanged;
    }

    private void OnSubtitleOptionChange(bool bEnabled)
    {
        notificationTextEnabled = bEnabled;
    }


    private void notificationAdd(int not)
    {
        // Any ID without a notification causes a null dereference here, unlike youShouldKnow,
        // which checks for it.
        findNotification(not).addCount();
    }
    

    void events_manager_youShouldKnow(int messageID, float thisDuration, int priority)
    {
        notification nMessage = findNotification(messageID);
        if (nMessage == null)
        {
            Debug.LogError("Could not find notification with an ID of " + messageID);
            return;
        }

        AddToQueue(PrepareIncomingMessage(nMessage), priority);
    }



	private NotificationDisplay PrepareIncomingMessage(notification n)
	{
        NotificationDisplay preparingMessage = new NotificationDisplay();
		preparingMessage.theText = localization.GetPhrase(n.returnText());
	    preparingMessage.theText = utils.makeParagraph(preparingMessage.theText, 60).theParagraph;
	    preparingMessage.theAudio = n.RetrieveAudio();

	    preparingMessage.DisplayDuration = preparingMessage.theAudio != null ?
	        // If there's audio then we can display for its duration
	        preparingMessage.theAudio.length * 1.05f :
	        // If there's no audio, display for the minimum legth of the text, with an extra
            // multiplier to make it appear longer
	        preparingMessage.theText.Length * TimePerKey * PersistenceWithoutAudioMultiplier;

		return preparingMessage;
	}

    void wrongAmmo(DamageType useThis)
    {
       switch (useThis)
        {
            case DamageType.Fire:
                notification_storage.AddCount(57);
                break;
            default:
                break;
        }
    }

	private void OnPauseStateChanged(Game.State oldState, Game.State newState)
	{
		if (newState == Game.State.PausedFully)
		{
			pauseStartTime = Time.realtimeSinceStartup;
		}
		else if (oldState == Game.State.PausedFully)
		{
			float pauseDuration = Time.realtimeSinceStartup - pauseStartTime;
			
			// nextMessageTime uses real time, which keeps running during a pause. The paused span
			// is added back so the current message does not expire while the game is paused.
			nextMessageTime += pauseDuration;
		}
	}

	private void OnDisable()
	{
		events_manager.youShouldKnow -= events_manager_youShouldKnow;
        events_manager.onUsingWrongEffect -= wrongAmmo;
        events_manager.onNotificationAddEvent -= notificationAdd;
        events_manager.SubtitleOptionChange -= OnSubtitleOptionChange;
		events_manager.PauseStateChanged -= OnPauseStateChanged;
	}

    // Use this for initialization
    void Start()
    {
        PrecacheClips();

        notificationText = GetComponent<tk2dTextMesh>();
        notificationText.renderer.enabled = true;

        nextMessageTime = Time.realtimeSinceStartup;

        ClearDisplay();
    }

    // Flush all audio and precache only the audio that we need to
    void PrecacheClips()
    {
        // Lookups may cache clips only inside this window. Only IDs that INarrationPlayer objects
        // present in the scene report get cached.
        notification_storage.SetPrecacheAllowed(true);
        MonoBehaviour[] monos = (MonoBehaviour[])FindObjectsOfType(typeof(MonoBehaviour));
        foreach (MonoBehaviour mono in monos)
        {
            INarrationPlayer player = mono as INarrationPlayer;
            if (player == null) continue;
            int[] clipIDs = player.GetNarratorClipIndexes();
            foreach (int clipID in clipIDs)
            {
                notification not = findNotification(clipID);
                if (not == null)
                {
                    Debugf.LogWarning("Could not find notification {0} for precache", clipID);
                    continue;
                }
                not.RetrieveAudio(true);
            }
        }
        notification_storage.SetPrecacheAllowed(false);
    }

    // Update is called once per frame
    void Update()
    {
        ProcessQueue();
    }

    void AddToQueue(NotificationDisplay n, int priority)
    {
        // Priority 2 or more drops every pending message. The message on display keeps playing
        // until its time runs out.
        if (priority > 1)
        {
            messagequeue.Clear();
        }
        messagequeue.Enqueue(n);
    }

    void ProcessQueue()
    {
        if (Game.IsAudioPaused())
        {
            // Audio (and text!) is paused until launch message finishes playing
            return;
        }
        // Real time is used so that messages advance during time-scaled slow motion.
        if (Time.realtimeSinceStartup > nextMessageTime)
        {
            ProcessCurrentMessage();
        }
        //If there is a current message, display it.
        else
        {
            DisplayCurrentMessage();
        }
    }

    //switches out the current message if there is another one queued up.
    void ProcessCurrentMessage()
    {
        if (messagequeue.Count <= 0)
        {
            ClearDisplay();
            return;
        }
        CurrentMessage = messagequeue.Dequeue();
        nextMessageTime = Time.realtimeSinceStartup + CurrentMessage.DisplayDuration;
        
        //update the display with the new message
        ClearDisplay();
        //clip to play
        if (CurrentMessage.theAudio != null)
        {
            AudioEngine.EmitAudio(Vector3.zero, AudioChannel.Other, 1.0f, CurrentMessage.theAudio, false, 128);
        }
    }

    void DisplayCurrentMessage()
    {
        // While the typed text is shorter than the message, one more character is added per frame,
        // so the typing speed depends on frame rate.
        if (!notificationText)
        {
            return;
        }
        // With subtitles off the line is not typed, and what was typed of it goes.
        if (!notificationTextEnabled)
        {
            ClearDisplay();
            return;
        }
        // Print the message one letter at a time
        int curLength = notificationText.text.Length;
        if (curLength < CurrentMessage.theText.Length)
        {
            SetTextDisplay(CurrentMessage.theText.Substring(0, curLength + 1));
        }
    }

    notification findNotification(int notifID)
    {
        foreach (var item in notification_storage.Notifications)
        {
            if (notifID == item.ID)
            {
                return item;
            }
        }
        return null;
    }


    public void ClearDisplay()
    {
        // This also clears the text when the queue is empty, so a finished message disappears once
        // its time has passed.
        notificationText.text = string.Empty;
        notificationText.Commit();
    }

	public void EnableDisplay(bool enabling){
        notificationText.renderer.enabled = enabling;
	}

    public void SetTextDisplay(string txt)
    {
        notificationText.text = txt;
        notificationText.Commit();
    }
}

public class NotificationDisplay
{
    public string theText;
    public AudioClip theAudio;
    public float DisplayDuration;
}
