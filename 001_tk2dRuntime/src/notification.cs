/*
 * Tracks one narrator notification: its text key or keys, its audio, its type, and a counter that
 * triggers narration at a threshold. addCount raises events_manager.narratorString once count
 * reaches threshhold. checkCounts then resets the count and scales the threshold until max_times
 * triggers have happened, after which the type becomes disabled. Every constructor calls Load, so
 * values saved in WorldState override the constructor's, and each change is written back through
 * Save.
 */
using UnityEngine;

//MASTER NOTIFICATION SYSTEM.
public class notification : INarrationPlayer {
    public int ID;
    private string text_message;
    private string[] messages; 
    private AudioClip audio_message;
    private AudioClip[] audios;
    public notification_types type;
    private int count;
    private int threshhold;
    private int initialThreshold;
    private float count_growth;
    private int current_times;
    private int max_times;

    //this is the single message constructor
    public notification(int id ) :
        this(id, "#narr"+id.ToString(), null) { }
    /// <summary>
    /// Indexed by current_times for repeating notifications, so only values 0 to 2 are valid there.
    /// </summary>
    private string[] repeating_file_suffixes = new string[] { "a", "b", "c" };
    /// <summary>
    /// Counters stay at zero here, so with a threshold and max_times of 0 every addCount call
    /// triggers narration unless Load restores other values.
    /// </summary>
    public notification(int id, string message, AudioClip audio) {
        ID = id;
        text_message = message;
        audio_message= audio;
        type = notification_types.direct;
        Load();
    }

    //this is a single message constructor to be used when a notification needs to be repeated multiple times with different audio or audio threshholds
    public notification(int id, string message, AudioClip audio, notification_types theType, int thresh, float growth, int max)
    {
        ID = id;
        text_message = message;
        audio_message = audio;
        type = theType;
        threshhold = thresh;
        initialThreshold = thresh;
        count = 0;
        count_growth = growth;
        current_times = 0;
        max_times = max;
        Load();
    }

    //this is a multiple message constructor to be used when a notification has a limited count and varies specific threshholds and audio
    public notification(int id, string[] message, AudioClip[] audio, notification_types theType, int thresh, float growth, int max)
    {
        ID = id;
        messages = message;
        audios = audio;
        type = theType;
        threshhold = thresh;
        initialThreshold = thresh;
        count = 0;
        count_growth = growth;
        current_times = 0;
        max_times = max;
        Load();
    }

    /// <summary>
    /// Each value is replaced only when WorldState holds a key for it; absent keys keep the
    /// constructor's value.
    /// </summary>
    void Load()
    {
        int loadedType;
        if (WorldState.Instance.GetIntState("notification_" + ID + "_type", out loadedType))
        {
            type = (notification_types)loadedType;
        }

        int loadedCount;
        if (WorldState.Instance.GetIntState("notification_" + ID + "_count", out loadedCount))
        {
            count = loadedCount;
        }

        int loadedThreshold;
        if (WorldState.Instance.GetIntState("notification_" + ID + "_threshold", out loadedThreshold))
        {
            threshhold = loadedThreshold;
        }

        float loadedCountGrowth;
        // These three keys have no underscore after the ID, for example
        // "notification_5count_growth"; Save writes the same strings, so the two must stay
        // identical.
        if (WorldState.Instance.GetFloatState("notification_" + ID + "count_growth", out loadedCountGrowth))
        {
            count_growth = loadedCountGrowth;
        }

        int loadedCurrentTimes;
        if (WorldState.Instance.GetIntState("notification_" + ID + "current_times", out loadedCurrentTimes))
        {
            current_times = loadedCurrentTimes;
        }

        int loadedMaxTimes;
        if (WorldState.Instance.GetIntState("notification_" + ID + "max_times", out loadedMaxTimes))
        {
            max_times = loadedMaxTimes;
        }
    }

    void Save()
    {
        WorldState.Instance.SaveIntState("notification_" + ID + "_type", (int)type);
        WorldState.Instance.SaveIntState("notification_" + ID + "_count", (int)count);
        WorldState.Instance.SaveIntState("notification_" + ID + "_threshold", (int)threshhold);
        WorldState.Instance.SaveFloatState("notification_" + ID + "count_growth", (float)count_growth);
        WorldState.Instance.SaveIntState("notification_" + ID + "current_times", (int)current_times);
        WorldState.Instance.SaveIntState("notification_" + ID + "max_times", (int)max_times);
    }

    public void ResetCounts()
    {
        count = 0;
        current_times = 0;
        threshhold = initialThreshold;
        Save();
    }

    /// <summary>
    /// Narration fires on every call whose count is at or above the threshold; checkCounts normally
    /// resets count, so it fires once per threshold.
    /// </summary>
    public void addCount()
    {
        if (type != notification_types.disabled)
        {
            count++;
            if (count >= threshhold)
            {
                events_manager.narratorString(ID, 3, 1);
                checkCounts();
            }
        }
        Save();
    }
    
    /// <summary>
    /// With threshhold 3, growth 2 and max_times 3, the first trigger sets current_times to 1 and
    /// threshhold to 6, the second sets 2 and 12, and the third disables, so narration fires three
    /// times. The int cast truncates, so 3 × 1.5 gives 4. When max_times is 0, nothing changes.
    /// </summary>
    public void checkCounts()
    {
        if (current_times < max_times)
        {
            if (current_times < max_times - 1)
            {
                current_times++;
                count = 0;
                threshhold = (int)(threshhold * count_growth);
            }
            else
            {
                type = notification_types.disabled;
            }
        }
        Save();
    }

    //IF YOU WANT TO REGULARLY GRAB THE TEXT
    public string returnText()
    {
        Save();
        if (type != notification_types.disabled)
        {
            if (messages == null)
            {
                return text_message + ReturnNotification();
            }
            else
            {
                // current_times reaches max_times - 1, so messages needs at least max_times
                // entries.
                return messages[current_times] + ReturnNotification();
            }
        }

        return string.Empty;
        
    }

    //IF YOU WANT TO REGULARLY GRAB THE AUDIO
    public AudioClip RetrieveAudio(bool forceLookup = false)
    {
        // ID 12 gives "narrator_12", and a repeating one at current_times 1 gives "narrator_12b".
        string specificName = "narrator_" + ID.ToString();
        if (type == notification_types.repeating)
        {
            // repeating notifications get a different audio file suffix
            specificName += repeating_file_suffixes[current_times];
        }

        return notification_storage.RetrieveAudio(specificName, forceLookup);
    }

    public void SetAudio(AudioClip clip)
    {
        audio_message = clip;
    }
	
    //IF YOU HAVE DIFFERENT AUDIO FILES LOCATED HERE
    public AudioClip returnAudio()
    {
        if (audios == null)
        {
            return audio_message;
        }
        else
        {
            // count must be at least 1 here; the clip for the first count is audios[0].
            return audios[count - 1];
        }
    }

    //IF YOU WANT SOME LINEAR MESSAGING TO HAPPEN
    public string ReturnNotification()
    {
        // The suffix follows scr_LevelManager.NarratorPickedUp: 1 gives "_a", 2 gives "_b",
        // anything else nothing, so "#narr7" can become "#narr7_a".
        switch (scr_LevelManager.NarratorPickedUp)
        {
            case 0:
                return string.Empty;
            case 1:
                return "_a";
            case 2:
                return "_b";
            default:
                return string.Empty;
        }
    }

    #region INarrationPlayer Implementation

    /// <summary>
    /// Lets notification_processor precache this notification's own narrator clip by ID.
    /// </summary>
    public int[] GetNarratorClipIndexes()
    {
        return new int[] { ID };
    }

    #endregion
}
