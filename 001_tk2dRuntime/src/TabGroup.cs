/*
 * Keeps one tab's content active at a time. Start creates the optional active-tab marker, sets
 * each tab's Parent, and opens the tab chosen by GetStartingTab. TabClicked hides the contents of
 * all tabs, shows the chosen tab's content, swaps the tab renderers and icon colours, and moves
 * the marker onto the selected tab. Subclasses can change the starting tab and the icon colouring.
 */
using UnityEngine;
using System.Collections.Generic;

public class TabGroup : MonoBehaviour
{
    public GameObject ActiveTabPrefab;
    public Color32 TabIconColorSelected;
    public Color32 TabIconColorDeselected;
    protected GameObject activeTab;

    public List<Tab> Tabs = new List<Tab>();
    
    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        // Add tabs and set self as parent to self
        if (ActiveTabPrefab != null)
        {
            activeTab = Instantiate(ActiveTabPrefab) as GameObject;
        }

        foreach (Tab t in this.Tabs)
        {
            t.Parent = this;
        }

        // Open tab
        if (Tabs.Count > 0)
        {
            if(activeTab !=null)
            {
                // This first placement is replaced by TabClicked below, which puts the marker at y
                // + 2.8 and z - 2 on the chosen tab.
                activeTab.transform.position = new Vector3(Tabs[0].transform.position.x, Tabs[0].transform.position.y, Tabs[0].transform.position.z - 1);
                activeTab.transform.parent = Tabs[0].transform;
            }
            // The index returned by GetStartingTab must lie within Tabs.
            TabClicked(Tabs[GetStartingTab()]);
        }
    }
    
    protected virtual void OnDestroy()
    {
    }
    
    protected virtual int GetStartingTab()
    {
        return 0;
    }

    public void TabClicked(int t)
    {
        TabClicked(Tabs[t]);
    }
    
    public virtual void TabClicked(Tab tab)
    {
        foreach (Tab t in this.Tabs)
        {
            // A tab with no Content is skipped entirely, leaving its renderer and icon as they
            // were.
            if (t.Content != null)
            {
                t.Content.SetActive(false);
                t.renderer.enabled = true;
                UpdateTabIconColor(t, false);
            }
        }
        
        if(tab.Content != null)
        {
            tab.Content.SetActive(true);
            // The selected tab's own renderer is hidden, while the deselected tabs were re-enabled
            // above.
            tab.renderer.enabled = false;
            UpdateTabIconColor(tab, true);
        }

        if(activeTab !=null)
        {
            activeTab.transform.position = new Vector3(tab.gameObject.transform.position.x, tab.gameObject.transform.position.y + 2.8f, tab.gameObject.transform.position.z - 2);
            // Parenting makes the marker move with the selected tab.
            activeTab.transform.parent = tab.gameObject.transform;
        }
    }
    
    protected virtual void UpdateTabIconColor(Tab tab, bool selected)
    {
        if (tab.TabIcon == null)
            return;

        tab.TabIcon.color = (selected) ? TabIconColorSelected : TabIconColorDeselected;
    }
}
