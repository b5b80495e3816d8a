/*
 * Holds the game's narrator notification entries in one static list and keeps a per-component
 * cache of the voice clips loaded for them. Awake registers the component as the single Instance
 * and then fills the list. AddCount and ResetNotification find an entry by ID and forward to it.
 * RetrieveAudio loads a clip for the current language from Resources, falls back to a shared clip
 * when none exists, and stores the result in the instance cache, so it needs a component that has
 * run Awake and not yet been destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class notification_storage : MonoBehaviour
{
	
	/// <summary>
	/// Shared by every instance and kept across scene loads because it is static; entries stay in
	/// the order added, which is not sorted by ID, and the lookups below scan it from the front.
	/// </summary>
	public static List<notification> Notifications = new List<notification>();

	/// <summary>
	/// While false, every uncached or forced lookup in RetrieveAudio logs a warning;
	/// SetPrecacheAllowed is the only writer.
	/// </summary>
	private static bool precacheAllowed = false;
	
	void Awake()
	{
		// Set before the list is filled so RetrieveAudio can reach this component's cache; a later
		// Awake on another component replaces it.
		Instance = this;
		notificationsCreation();
	}
	void OnDestroy()
	{
		// Cleared so RetrieveAudio stops reaching this component; until another component wakes,
		// RetrieveAudio would dereference null.
		Instance = null;
	}

	public void notificationsCreation()
	{
		notificationsCreationStatic();
	}

    // This is where all narrator lines are created.
	public static void notificationsCreationStatic()
	{
        // Most entries pass only an ID. The longer forms below add a key array, null, a
        // notification_types value and three numbers, and in each of them the last number equals
        // the number of keys.
        Notifications.Add( new notification(1) );
		Notifications.Add( new notification(2) );
		Notifications.Add( new notification(3) );
		Notifications.Add( new notification(4) );
		Notifications.Add( new notification(5) );
		Notifications.Add( new notification(6) );
		Notifications.Add( new notification(7) );
		Notifications.Add( new notification(8, new string[]{"#narr8a","#narr8b","#narr8c"}, null, notification_types.repeating, 4, 2.0f, 3) );
		Notifications.Add( new notification(9) );
		Notifications.Add( new notification(10) );
		Notifications.Add( new notification(11) );
		Notifications.Add( new notification(12) );
		Notifications.Add( new notification(13) );
		Notifications.Add( new notification(14) );
		Notifications.Add( new notification(15) );
		Notifications.Add( new notification(16) );
		Notifications.Add( new notification(18) );
		Notifications.Add( new notification(20) );
		Notifications.Add( new notification(21) );
		Notifications.Add( new notification(22) );
		Notifications.Add( new notification(23) );
		Notifications.Add( new notification(25) );
		Notifications.Add( new notification(26) );
		Notifications.Add( new notification(27) );
		Notifications.Add( new notification(34) );
		Notifications.Add( new notification(30) );
		Notifications.Add( new notification(31) );
		Notifications.Add( new notification(32) );
		Notifications.Add( new notification(28) );
		Notifications.Add( new notification(29) );
		Notifications.Add( new notification(33) );
		Notifications.Add( new notification(34) );
		Notifications.Add( new notification(35) );
		Notifications.Add( new notification(36) );
		Notifications.Add( new notification(37) );
		Notifications.Add( new notification(38) );
		Notifications.Add( new notification(39) );
		Notifications.Add( new notification(40) );
		Notifications.Add( new notification(41) );
		Notifications.Add( new notification(42) );
		Notifications.Add( new notification(43) );
		Notifications.Add( new notification(44) );
		Notifications.Add( new notification(45) );
		Notifications.Add( new notification(46) );
		Notifications.Add( new notification(47) );
		Notifications.Add( new notification(48) );
		Notifications.Add( new notification(49) );
		Notifications.Add( new notification(50) );
		Notifications.Add( new notification(51) );
		Notifications.Add( new notification(52) );
		Notifications.Add( new notification(53) );
		Notifications.Add( new notification(54) );
		Notifications.Add( new notification(55) );
		Notifications.Add( new notification(56) );
		Notifications.Add( new notification(57) );
		Notifications.Add( new notification(58) );
		Notifications.Add( new notification(59) );
		Notifications.Add( new notification(60) );
		Notifications.Add( new notification(61) );
		Notifications.Add( new notification(62) );
		Notifications.Add( new notification(63) );
		Notifications.Add( new notification(64) );
		Notifications.Add( new notification(65) );
		Notifications.Add( new notification(66) );
		Notifications.Add( new notification(67) );
		Notifications.Add( new notification(68) );
		Notifications.Add( new notification(69) );
        Notifications.Add( new notification(70, new string[]{"#narr70a", "#narr70b", "#narr70c"}, null, notification_types.repeating, 20, 10f, 3) );
        Notifications.Add( new notification(71, new string[]{"#narr71a", "#narr71b", "#narr71c"}, null, notification_types.repeating, 20, 3f, 3) );
        Notifications.Add( new notification(72, new string[]{"#narr72a", "#narr72b", "#narr72c"}, null, notification_types.repeating, 1, 20f, 3) );
		Notifications.Add( new notification(73) );
		Notifications.Add( new notification(74) );
		Notifications.Add( new notification(75) );
		Notifications.Add( new notification(76) );
		Notifications.Add( new notification(77) );
		Notifications.Add( new notification(78) );
		Notifications.Add( new notification(80) );
		Notifications.Add( new notification(81) );
        Notifications.Add( new notification(82, new string[]{"#narr82a", "#narr82b", "#narr82c"}, null, notification_types.repeating, 1, 1, 3) );
		Notifications.Add( new notification(83) );
        Notifications.Add( new notification(84, new string[]{"#narr84"}, null, notification_types.repeating, 1, 0, 1) );
		Notifications.Add( new notification(85) );
		Notifications.Add( new notification(86) );
        Notifications.Add( new notification(87) );
        Notifications.Add( new notification(88) );
        Notifications.Add( new notification(89) );
        Notifications.Add( new notification(90, new string[]{"#narr90a", "#narr90b", "#narr90c"}, null, notification_types.repeating, 1, 2f, 3) );
        Notifications.Add( new notification(91) );
        Notifications.Add( new notification(92) );
        Notifications.Add( new notification(93) );
        Notifications.Add( new notification(94) );
        Notifications.Add( new notification(95) );
        Notifications.Add( new notification(96) );
		Notifications.Add( new notification(97) );
		Notifications.Add( new notification(98, new string[]{"#narr98a", "#narr98b", "#narr98c"} , null, notification_types.repeating, 5, 5f, 3));
		Notifications.Add( new notification(99, new string[]{"#narr99a", "#narr99b", "#narr99c"} , null, notification_types.repeating, 1, 2f, 3));
		Notifications.Add( new notification(100) );
		Notifications.Add( new notification(101) );
				
        // Story progression messages.
  		Notifications.Add( new notification(901) ); 
		// IDs in the 900 range follow the narrator IDs in the list; lookups compare ID values, so
		// their position does not matter.
		Notifications.Add( new notification(902) ); 
		Notifications.Add( new notification(903) ); 
		Notifications.Add( new notification(904) ); 
		Notifications.Add( new notification(906) ); 
		Notifications.Add( new notification(907) ); 
		Notifications.Add( new notification(908) ); 
		Notifications.Add( new notification(909) ); 
		Notifications.Add( new notification(910) );  
		Notifications.Add( new notification(912) );  
		Notifications.Add( new notification(913) ); 
		Notifications.Add( new notification(914) ); 
		Notifications.Add( new notification(915) ); 
		Notifications.Add( new notification(916) ); 
		Notifications.Add( new notification(917) ); 
		Notifications.Add( new notification(918) ); 
		Notifications.Add( new notification(919) ); 
		Notifications.Add( new notification(920) );
		Notifications.Add( new notification(921) );
		Notifications.Add( new notification(922) );
		Notifications.Add( new notification(923) );
		Notifications.Add( new notification(924) );
		Notifications.Add( new notification(925) );
		Notifications.Add( new notification(926) );
		Notifications.Add( new notification(927) );
		Notifications.Add( new notification(928) );
		Notifications.Add( new notification(929) );
		Notifications.Add( new notification(930) );
		Notifications.Add( new notification(931) );
		Notifications.Add( new notification(932) );
		Notifications.Add( new notification(933) );
		Notifications.Add( new notification(934) );
		Notifications.Add( new notification(935) );
	}
	
	/// <summary>
	/// Finds the first entry whose ID equals index and calls its addCount. An ID with no entry is
	/// ignored, and later entries with the same ID are not touched.
	/// </summary>
	public static void AddCount(int index)
	{
		foreach(notification n in Notifications)
		{
			if(n.ID == index)
			{
				n.addCount();
				return;
			}
		}
	}

	/// <summary>
	/// Uses the same first-match scan as AddCount, resetting that entry's counts; unknown IDs do
	/// nothing.
	/// </summary>
	public static void ResetNotification(int index)
	{
		foreach(notification n in Notifications)
		{
			if(n.ID == index)
			{
				n.ResetCounts();
				return;
			}
		}
	}
	/// <summary>
	/// Root path under a Resources folder for voice clips. Per-language clips sit one folder below
	/// it, and the fallback clip sits directly inside it.
	/// </summary>
	private static string defaultPath = "audio/VO/voice";

    /// <summary>
    /// Maps each FileName passed to RetrieveAudio to the clip last loaded for it, which can be
    /// null; a component that replaces Instance starts with an empty cache.
    /// </summary>
    private Dictionary<string, AudioClip> narratorAudioCache = new Dictionary<string, AudioClip>();
	private static notification_storage Instance = null;
    /// <summary>
    /// Passing true silences the warning RetrieveAudio logs on each load it performs; passing false
    /// restores it.
    /// </summary>
    public static void SetPrecacheAllowed(bool allowed) { precacheAllowed = allowed; }
    public static AudioClip RetrieveAudio(string FileName, bool forceLookup = false)
    {        
        // A cache hit returns the stored clip, even a stored null, unless forceLookup asks for a
        // fresh load.
        if (!forceLookup && Instance.narratorAudioCache.ContainsKey(FileName))
        {
            return Instance.narratorAudioCache[FileName];
        }
        else
        {
            if (!precacheAllowed)
                Debug.LogWarning("Narrator sound not precached! (\"" + FileName + "\")");

            AudioClip clip = null;

            // Builds defaultPath/language/FileName. For FileName narr8a and a language whose
            // ToString gives English, the path is audio/VO/voice/English/narr8a.
            clip = Resources.Load(string.Format("{0}/{1}/{2}", defaultPath, localization.GetCurrentLanguage().ToString(), FileName)) as AudioClip;
            // A missing clip falls back to defaultPath/novoice, so the caller gets that clip
            // rather than null unless the fallback is missing too.
            if (clip == null)
                clip = Resources.Load(string.Format("{0}/novoice", defaultPath)) as AudioClip;

            AudioClip oldClip = null; 
            // On a forced reload, a non-null clip cached earlier that differs from the new one is
            // unloaded before its cache entry is overwritten.
            if (forceLookup && Instance.narratorAudioCache.TryGetValue(FileName, out oldClip) && oldClip != null && oldClip != clip)
                Resources.UnloadAsset(oldClip);
            
            // Stores the result, overwriting any earlier entry, so the next unforced call for this
            // name is a cache hit.
            Instance.narratorAudioCache[FileName] = clip;
            return clip;
        }
    }
}
