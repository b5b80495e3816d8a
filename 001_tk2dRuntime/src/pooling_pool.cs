using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A fixed number of copies of one prefab, made up front and inactive. giveObject activates and
/// hands out a free copy, or returns null once every copy is out; takeObject deactivates a copy
/// and makes it free again. Enumerating walks every copy, whether handed out or not.
/// </summary>
public class pooling_pool : IEnumerable
{
    private List<GameObject> objects = new List<GameObject>();
    private List<GameObject> free = new List<GameObject>();

    public pooling_pool(GameObject prefab, int n)
    {
        for (int i = 0; i < n; i++)
        {
            GameObject copy = (GameObject)Object.Instantiate(prefab);
            copy.SetActive(false);
            objects.Add(copy);
            free.Add(copy);
        }
    }

    public GameObject giveObject()
    {
        if (free.Count == 0)
            return null;

        GameObject obj = free[0];
        free.RemoveAt(0);
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Taking back a copy that is already free, or one this pool did not make, only deactivates it.
    /// </summary>
    public void takeObject(GameObject obj)
    {
        obj.SetActive(false);
        if (objects.Contains(obj) && !free.Contains(obj))
            free.Add(obj);
    }

    public void DisableAll()
    {
        foreach (GameObject obj in objects)
            takeObject(obj);
    }

    public IEnumerator GetEnumerator()
    {
        return objects.GetEnumerator();
    }
}
