/*
 * Names the mood MusicManager starts with. Only one instance is read, so Start warns when several
 * exist.
 */
using UnityEngine;

public class SetStartingMood : MonoBehaviour
{
    public string Mood;

    void Start()
    {
        if (FindObjectsOfType(typeof(SetStartingMood)).Length > 1)
        {
            Debug.LogWarning("Multiple pre_MusicStartingMood instances found");
        }
    }
}
