/*
 * Keeps the inherited list of fly swarms in sync with swarms announcing themselves through
 * events_manager, subscribing in Awake and unsubscribing in OnDestroy.
 */
using UnityEngine;
public class firefly_manager : list_manager<flyswarm_scr> {
    private void Awake(){
        events_manager.OnFireflyCalling += EventsManagerOnOnFireflyCalling;
	}
	private void OnDestroy(){
        events_manager.OnFireflyCalling-=EventsManagerOnOnFireflyCalling;
	}
    private void EventsManagerOnOnFireflyCalling(flyswarm_scr flies, bool registering) {
        if (registering) {
            AddItem(flies);
        } else {
            RemoveItem(flies);
        }
	}
}
