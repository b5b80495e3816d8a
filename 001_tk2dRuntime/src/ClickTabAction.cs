/*
 * Passes an activation on to the Tab on this object; it ignores beenHit and does not call the base
 * handler.
 */
using UnityEngine;

public class ClickTabAction : DMObjectAction 
{
    private Tab tab;
 
    void Start()
    {
        tab = GetComponent<Tab>();
    }

    override public void activateThis(bool beenHit)
    {
        tab.TabClicked();
    }
}
