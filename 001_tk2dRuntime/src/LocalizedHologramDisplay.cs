/*
 * Places a language-specific hologram as a child: the template matching the current language is
 * instantiated at this object's position and rotation and parented to it. When localization data
 * is reloaded, the existing child is destroyed and a fresh one is built, so a language change
 * swaps the hologram.
 */
using UnityEngine;
using System;

/// <summary>
/// Chooses a hologram based on the language of the game.
/// Instantiates it as a child and applies all position info to it.
/// </summary>
public class LocalizedHologramDisplay : MonoBehaviour {
    public GameObject English;
    public GameObject Dutch;
    public GameObject French;
    public GameObject German;
    public GameObject Russian;

    /// <summary>
    /// The current instantiated child; null until the first CreateObject call.
    /// </summary>
    GameObject Object;

    // Use this for initialization
    void Start() {
        events_manager.LocalizationDataReloaded += LocalizationDataReloaded;
        CreateObject();
    }

    void OnDestroy() {
        events_manager.LocalizationDataReloaded -= LocalizationDataReloaded;
    }

    void CreateObject() {
        GameObject templateToUse;

        switch (localization.GetCurrentLanguage()) {
            case SystemLanguage.English:
                templateToUse = English;
                break;
            case SystemLanguage.German:
                templateToUse = German;
                break;
            case SystemLanguage.Dutch:
                templateToUse = Dutch;
                break;
            case SystemLanguage.French:
                templateToUse = French;
                break;
            case SystemLanguage.Russian:
                templateToUse = Russian;
                break;
            // Any language without its own template falls back to the English one.
            default:
                templateToUse = English;
                break;
        }

        Object = Instantiate(templateToUse, transform.position, transform.rotation) as GameObject;
        Object.transform.parent = gameObject.transform;
    }

    void LocalizationDataReloaded() {
        if (Object != null) {
            // Unity's Destroy takes effect at the end of the frame, so the old and new holograms
            // exist together briefly.
            Destroy(Object);
        }
        CreateObject();
    }
}
