/*
 * Passes its click to Parent, which TabGroup.Start assigns to every listed tab.
 */
using UnityEngine;

public class Tab : MonoBehaviour
{
    public TabGroup Parent { get; set; }
    public GameObject Content;
    public tk2dBaseSprite TabIcon;

    public void TabClicked()
    {
        Parent.TabClicked(this);
    }
}
