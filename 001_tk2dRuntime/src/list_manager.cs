using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a list of registered components so that area effects can find the ones inside a box.
/// Subclasses register and unregister items through their own events.
/// </summary>
public class list_manager<T> : MonoBehaviour where T : Component
{
    private List<T> items = new List<T>();

    /// <summary>
    /// An item already in the list is not added twice.
    /// </summary>
    public void AddItem(T item)
    {
        if (!items.Contains(item))
            items.Add(item);
    }

    public void RemoveItem(T item)
    {
        items.Remove(item);
    }

    /// <summary>
    /// Items whose position lies inside the bounds, in registration order.
    /// </summary>
    public List<T> FindItemsInRange(Bounds bounds)
    {
        List<T> found = new List<T>();
        foreach (T item in items)
        {
            if (bounds.Contains(item.transform.position))
                found.Add(item);
        }
        return found;
    }
}
