/*
 * Represents one minimap key icon: the doors needing its key code, the level held, and the highest
 * level those doors require. SetColours tints the sprite as unused, in use or needing an upgrade,
 * and tints each door's mesh unlocked or locked by level. It also sets the DMObjectAccess message
 * to a localized phrase. Hovering blinks the doors' renderers through coroutines, and leaving
 * stops the blinking and shows the doors again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class minimap_keyDisplay : MonoBehaviour {
    
    public int DisplayLevel;
    public string DisplayString;
    /// <summary>
    /// This is the highest keyLevel passed to AddDoor, and it is only ever raised.
    /// </summary>
    int maxDoorLevel = 0;
    DMObjectAccess acs;
    public Color InUseColor;
    public Color NeedUpdateColour; 
    public Color UnunsedColour;
    tk2dSprite sprite;   
    public List<LockedDoor> KeyDoors = new List<LockedDoor>();
    public void SetColours () {
            GrabAccess();
            GrabSprite ();
            // The phrase key is the code followed by the level, so "#eng" and 2 give "#eng2".
            string m = localization.GetPhrase(DisplayString + DisplayLevel);

            if (KeyDoors.Count == 0) {
                sprite.color = UnunsedColour;    
            }
            else {
                Color newColour;
                // Holding level 1 while a door needs 3 selects NeedUpdateColour and a "#nokey"
                // message formatted with the held-level and needed-level phrases.
                if (maxDoorLevel > DisplayLevel) {
                    newColour = NeedUpdateColour;
                    m = string.Format(localization.GetPhrase("#nokey"),
                      localization.GetPhrase(DisplayString + DisplayLevel),   
                      localization.GetPhrase(DisplayString + maxDoorLevel) );
                }
                else {
                    newColour = InUseColor;
                }
                sprite.color = newColour; 
            }

        foreach(LockedDoor l in KeyDoors) {
            // A door shows unlocked when the held level is at least its required level.
            utils.SetVertexColours(l.link.m,DisplayLevel >= l.keyLevel ? l.link.UnlockedColour : l.link.LockedColour );
        }    
            acs.Message = m;
    }

    
    void GrabAccess() {
            if (acs == null) {
                acs = GetComponent<DMObjectAccess>();    
            }
    }

    void GrabSprite () {
        if (sprite == null) {
            sprite = GetComponent<tk2dSprite>();    
        }
    }

    public void AddDoor(LockedDoor d) {
        KeyDoors.Add(d);
        if (d.keyLevel>maxDoorLevel) maxDoorLevel=d.keyLevel; 
    }



    void OnMouseEnter () {
        StartBlinkingDoors();
    }

    void OnMouseExit () {
        StopBlinkingDoors();
    }

    void StartBlinkingDoors () {            
        foreach (LockedDoor l in KeyDoors) {      
            // A rate of 2 toggles visibility every 0.5 seconds.
            StartCoroutine(doorBlink(l.link.renderer,2));
        }
    }

    void StopBlinkingDoors () {
        // This stops every coroutine on this component. Renderers are then forced on, because a
        // blink may have left one hidden.
        StopAllCoroutines();                
        foreach (LockedDoor l in KeyDoors) {            
            l.link.renderer.enabled = true;
        }
    }

    /// <summary>
    /// The loop never ends by itself, so only StopAllCoroutines or destroying the object halts it.
    /// </summary>
    IEnumerator doorBlink (Renderer r,float frequency) {
        float tick = 1/ frequency; 
        while (true) {
        r.enabled = !r.enabled;
            // Wait for tick seconds        
            float NextBlink = Time.realtimeSinceStartup + tick;
            // Using realtimeSinceStartup keeps blinking going when Time.timeScale is zero.
            while (Time.realtimeSinceStartup < NextBlink)
                yield return null;
        }
    }
}

/// <summary>
/// Pairs a door with the key code and level parsed from the code it requires.
/// </summary>
public class LockedDoor {
    public door_accesslink link;
    public string keyStub;
    public int keyLevel;

    public LockedDoor (door_accesslink l, string s, int lev) {
        link = l; keyStub = s; keyLevel = lev;  
    }

}
