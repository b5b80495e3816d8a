/*
 * On Start, pushes the configured Message and Key into the sibling TutorialHologram component's
 * text.
 */
using UnityEngine;

public class ForceTutorialHologramKeyMessage : MonoBehaviour {
    public string Message;
    public SupportedTutorialKeys Key;
	
	// Use this for initialization
	void Start () {
        TutorialHologram hologram = GetComponent<TutorialHologram>();
        hologram.SetText(Message, Key);
	}
}
