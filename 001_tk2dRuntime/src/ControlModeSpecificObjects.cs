/*
 * Shows one of two object groups depending on the input control mode. In keyboard-and-mouse mode
 * the KBMouseOnly objects are active and the GamepadOnly ones inactive, and any other mode flips
 * that. Start applies the preferred mode once and, if UpdateOnTheFly is set, also follows
 * mode-change events.
 */
using UnityEngine;
using System;

public class ControlModeSpecificObjects : MonoBehaviour {
    public GameObject[] KBMouseOnly;
    public GameObject[] GamepadOnly;
    public bool UpdateOnTheFly = true;

    /// <summary>
    /// Set only when Start subscribed, so OnDestroy unsubscribes only what was added.
    /// </summary>
    bool ListeningForEvents;

	// Use this for initialization
	void Start () {
        UpdateObjectsStates(input_manager.PreferredControlMode);

        if (UpdateOnTheFly) {
            ListeningForEvents = true;
            events_manager.OnPreferredControlModeChanged += OnPreferredControlModeChanged;
        }
	}
	
    void OnDestroy() {
        if (ListeningForEvents) {
            events_manager.OnPreferredControlModeChanged -= OnPreferredControlModeChanged;
        }
    }

    void OnPreferredControlModeChanged(DMInputControlMode newMode) {
        UpdateObjectsStates(newMode);
    }

    void UpdateObjectsStates(DMInputControlMode mode) {
        if (mode == DMInputControlMode.KBMouse) {
            Array.ForEach(KBMouseOnly, (go) => go.SetActive(true));
            Array.ForEach(GamepadOnly, (go) => go.SetActive(false));
        }
        else {
            Array.ForEach(KBMouseOnly, (go) => go.SetActive(false));
            Array.ForEach(GamepadOnly, (go) => go.SetActive(true));
        }
    }
}
