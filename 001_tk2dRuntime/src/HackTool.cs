/*
 * Models an inventory hack tool with a level capped at 5 and a list of unique key strings. A new
 * tool starts with four keys. Picking up a higher-level tool raises this one's level and reports
 * it through the events manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class HackTool : Item{
    public int hackLevel;
    public List<string> keyChain;

    public HackTool() : this(1) {}

    public HackTool(int thisLevel){
        keyChain = new List<string>();
        hackLevel = thisLevel;
        Icon = icon_manager.GetInventoryIcon(icon_manager.InventoryIcon.Hacktool);
        
        acquireKey("#eng0");
        acquireKey("#sec0");
        acquireKey("#lab0");
        acquireKey("#com0");
        
    }


    public void acquireKey(string thisKey){
		if(!hasKey(thisKey)) 
            keyChain.Add(thisKey);
	}

    public bool hasKey(string requestedKey){
        if (keyChain.Contains(requestedKey))
            return true;

        return false;
    }
    public List<string> DumpKeys()
    {
        return keyChain;
    }
    
    public int returnCurrentLevel(){
        return hackLevel;
    }
    
    public bool canUpgradeLevel(){
        if (hackLevel < 5)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    
    public void upgradeLevel(){
        if (hackLevel < 5)
            hackLevel++;
    }

    public void acquireHackTool(HackTool thisAcquisition, Vector3 thisPlace){
        // The new level is copied as is, with no cap; e.g. level 2 picking up level 7 becomes 7,
        // while a tool at 5 ignores every pickup.
        if(thisAcquisition.hackLevel > hackLevel)
        {
            if (canUpgradeLevel())
            {
                hackLevel = thisAcquisition.hackLevel;
                events_manager.sthWorthReporting("Upgraded Hack Tool to level " + hackLevel, thisPlace);
            }
        }
    }
}
