/*
 * Plays each of two narrator lines once when the entity's health is at or below HealthThreshold:
 * clip 85 when no healthpacks are held, clip 86 after enough low-health time with healthpacks.
 * Start loads both flags from WorldState, and Save writes them back, so a played line stays played
 * across loads.
 */
using UnityEngine;

public class MedpackNarration : MonoBehaviour, INarrationPlayer {
    public float HealthThreshold;
    public float TimerThreshold;

    private DamageableEntity damageableEntity;
    private Inventory inventory;
    private float timer;

    private bool played85 = false;
    private bool played86 = false;

    private void Start() {
        damageableEntity = GetComponentInChildren<DamageableEntity>();
        inventory = GetComponent<Inventory>();

        Load();
    }

    private void Update() {
        if (damageableEntity.Health <= HealthThreshold) {
            // The timer grows only while health is low and packs are held, and it is never reset.
            // With TimerThreshold 5, two separate 3-second low spells add up to 6 and trigger clip
            // 86.
            if (inventory.GetHealthpackCount() > 0) timer += Time.deltaTime;

            if (inventory.GetHealthpackCount() == 0 && !played85) {
                events_manager.narratorString(85, 3.0f, 1); // low on health, no medpacks
                played85 = true;
                Save();
            }
        }

        // This check sits outside the health test, so once the timer has passed the threshold,
        // clip 86 can still play after health recovers.
        if (timer > TimerThreshold && inventory.GetHealthpackCount() > 0 && !played86) {
            events_manager.narratorString(86, 3.0f, 1); // low on health, medpacks available
            played86 = true;
            Save();
        }
    }

    private void Load() {
        WorldState.Instance.GetBoolState("Played85", out played85);
        WorldState.Instance.GetBoolState("Played86", out played86);
    }

    private void Save() {
        WorldState.Instance.SaveBoolState("Played85", played85);
        WorldState.Instance.SaveBoolState("Played86", played86);
    }

    public int[] GetNarratorClipIndexes() {
        return new int[] { 85, 86 };
    }
}
