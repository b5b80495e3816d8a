using UnityEngine;

/// <summary>
/// Base for inventory items; the constructor is protected, so only subclasses create instances.
/// </summary>
public class Item {
    protected Item() {
        // Starts outside any stack; the other properties keep their defaults, so Quantity begins
        // at zero.
        CellIndex = -1;
    }

    /// <summary>
    /// Icon game object
    /// </summary>
    public GameObject Icon { get; set; }

    /// <summary>
    /// Stack quantity (default = 1)
    /// </summary> 
    public int Quantity { get; set; }

    /// <summary>
    /// Which cell is in inventory (-1 = not in a stack).
    /// </summary>
    public int CellIndex { get; set; }

    /// <summary>
    /// Has the item been stack/consolidated
    /// </summary> 
    public bool Stacked { get; set; }

    /// <summary>
    /// Item is currently in use?
    /// </summary> 
    public bool InUse { get; set; }

    /// <summary>
    /// Does nothing here; subclasses override it.
    /// </summary>
    public virtual void Use() {

    }
}
