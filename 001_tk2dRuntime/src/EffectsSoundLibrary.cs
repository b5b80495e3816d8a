/*
 * Holds the inspector-assigned effect and UI clips. In Awake it publishes them to static fields,
 * so emitters can read them without a reference to this component.
 */
using UnityEngine;

[System.Serializable]
public class EffectsSoundSet
{
    public AudioClip[] ImpactMetal = null;
    public AudioClip[] ImpactFlesh = null;
}

public class EffectsSoundLibrary : MonoBehaviour
{
    [System.Serializable]
    public class UI
    {
        public AudioClip CraftItem = null;
        public AudioClip CraftItemCant = null;
        public AudioClip DismantleItem = null;
        public AudioClip ConvertScrap = null;
        public AudioClip Notification = null;
    }

    public EffectsSoundSet SoundSet = null;

    public UI UISounds = null;

    /// <summary>
    /// There is one slot, and a later library's Awake overwrites it.
    /// </summary>
    public static EffectsSoundSet[] SoundSetIndex = new EffectsSoundSet[1];

    public static UI UISoundSetIndex = null;

    void Awake()
    {
        SoundSetIndex[0] = SoundSet;
        UISoundSetIndex = UISounds;
    }
}
