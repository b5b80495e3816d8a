using System.Collections;
using UnityEngine;

/// <summary>
/// Object pool - keeps a certain amount of prefab-like objects in memory for fast instantiation
/// </summary>
public class FixedSizePool : IEnumerable
{
    private readonly GameObject[] pool;
    private readonly GameObject sourceObject;
    private int nextObject;

    public FixedSizePool(GameObject gameObject, int size)
    {
        this.sourceObject = gameObject;
        this.pool = new GameObject[size];
        this.nextObject = 0;

        this.PopulatePool();
    }

    private void PopulatePool()
    {
        for (int i = 0; i < this.pool.Length; ++i)
        {
            // Item is disabled until it is acquired
            GameObject obj = (GameObject)Object.Instantiate(this.sourceObject);
            obj.SetActive(false);
            this.pool[i] = obj;
        }
    }

    /// <summary>
    /// Objects are handed out round-robin, and the pool never grows. With size 4, the fifth call
    /// returns the first object again, even if it is still in use, so the caller must be finished
    /// with an object before it comes round again. A pool of size 0 throws on the first call.
    /// </summary>
    public GameObject Acquire()
    {
        GameObject obj = this.pool[this.nextObject];
        this.nextObject = (this.nextObject + 1) % this.pool.Length;

        // If the item is not active yet, enable it
        if (!obj.activeSelf)
        {
            obj.SetActive(true);
        }

        // Return the item
        return obj;
    }

    /// <summary>
    /// This walks every pooled object, active or not.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return this.pool.GetEnumerator();
    }
}
