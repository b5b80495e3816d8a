using UnityEngine;
/// <summary>
/// Keeps the live damageable parts in a list, updated through
/// events_manager.OnDamageablePartRegistering.
/// </summary>
public class damageablepart_manager : list_manager<DamageablePart> {
    private void Awake(){
        events_manager.OnDamageablePartRegistering += EventsManagerOnDamageablePartRegistering;
    }
    /// <summary>
    /// Unsubscribing here stops the static event from calling into a destroyed manager.
    /// </summary>
    private void OnDestroy(){
        events_manager.OnDamageablePartRegistering -= EventsManagerOnDamageablePartRegistering;
    }
    private void EventsManagerOnDamageablePartRegistering(DamageablePart part, bool registering) {
        if (registering) {
            AddItem(part);
        } else {
            RemoveItem(part);
        }
    }
}
