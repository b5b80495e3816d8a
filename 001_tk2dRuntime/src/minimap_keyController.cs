/*
 * Colours minimap key displays by matching the keys held against the locked doors in the scene.
 * Start caches every door_accesslink and refreshes, and events_manager triggers the same refresh
 * whenever a key is added to the hack tool. A refresh reads the key list, keeps the highest level
 * for each four-character code, and clears each display's doors. It then assigns each door to the
 * display matching its required code before recolouring.
 */
using UnityEngine;
using System.Collections.Generic;


public class minimap_keyController : MonoBehaviour {
    public minimap_keyDisplay[] keys;        
    door_accesslink[] lockedDoors;
    string[] currentKeys;
    Dictionary<string, int> SuperKeys;

    // Use this for initialization
    void Awake() {        
        // Subscribing in Awake means an early event can run before Start. In that case lockedDoors
        // is null, so the fallback keys are used and ProcessDoors returns after logging.
        events_manager.OnKeyAddedToHackTool += MonsterUpdate;
    }
   

    void OnDestroy() {
        events_manager.OnKeyAddedToHackTool -= MonsterUpdate; 
    }

    void Start () {
        lockedDoors = FindObjectsOfType(typeof(door_accesslink)) as door_accesslink[]; 
        MonsterUpdate();
    }
	
    void MonsterUpdate() { 

        GrabHackToolKeys();
        ProcessKeys();
        ProcessDoors();
    }

    void GrabHackToolKeys() {
        // The key list is read through the first door's Access. With no doors or no inventory,
        // four fixed level-0 keys are used.
        if (lockedDoors != null && lockedDoors.Length > 0 && lockedDoors[0].Access.inv != null) {
            currentKeys = lockedDoors[0].Access.FindAllKeys();
        }
        else {
            currentKeys = new string[4];
            currentKeys[0] = "#eng0";
            currentKeys[1] = "#sec0";
            currentKeys[2] = "#lab0";
            currentKeys[3] = "#com0";
        }
    }

    void ProcessKeys() {        
        SuperKeys = new Dictionary<string, int>();
        foreach(string k in currentKeys) {
             string keyCode = GiveKeyString(k);
             int keyNum = GiveKeyLevel(k);
             if (SuperKeys.ContainsKey(keyCode)) {
                 // This keeps the highest level per code: "#sec1" and "#sec3" give
                 // SuperKeys["#sec"] = 3.
                 SuperKeys[keyCode] = (SuperKeys[keyCode] > keyNum) ? SuperKeys[keyCode] : keyNum;   
             }
             else {
                 SuperKeys.Add(keyCode,keyNum);
             }
        }
    }

    void ProcessDoors() {

   
        // Clearing first stops doors piling up across repeated refreshes.
        CleanUpKeys();        
        if (lockedDoors == null ) {
            Debug.Log ("empty list");
            return;
	    }
        foreach (door_accesslink d in lockedDoors) {
            // A null entry ends the whole pass, so the doors after it get no display.
            if (d == null) {Debug.Log("empty door"); return;} 
            string keyCode = GiveKeyString(d.Access.keyCodeRequired);
            int keyNum = GiveKeyLevel(d.Access.keyCodeRequired); 
            foreach(minimap_keyDisplay md in keys) {
                if (keyCode == md.DisplayString) {
                    md.AddDoor(new LockedDoor(d,keyCode,keyNum));
                }   
                // Every display is recoloured once per door. SuperKeys must hold each display's
                // DisplayString, or the indexer throws KeyNotFoundException.
                md.DisplayLevel = SuperKeys[md.DisplayString];
                md.SetColours();
            }
        }            
    }

    string GiveKeyString(string fullString) {
        // Needs at least five characters: "#lab2" gives "#lab" here and level 2 below. Only one
        // digit is read, so "#lab12" gives level 1.
        return fullString.Substring(0,4); 
    }

    int GiveKeyLevel(string fullString) {
        return int.Parse(fullString.Substring(4,1)); 
    }

    void CleanUpKeys() {
        foreach (minimap_keyDisplay md in keys) {
            md.KeyDoors.Clear();                     
        }
    }
}
