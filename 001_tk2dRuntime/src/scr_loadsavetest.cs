using UnityEngine;

/// <summary>
/// This is a draft script for testing a generic form of loading and saving.
/// </summary>
public class scr_loadsavetest : MonoBehaviour
{

    /// <summary>
    /// Both fields are serialized Inspector fields. Nothing in this class reads or writes them.
    /// </summary>
    public string id;
    public string state;

    // Use this for initialization
    void Start()
    {
    }



    /// <summary>
    /// Empty handlers whose names match the WorldState load and save hooks.
    /// </summary>
    void PostLoad()
    {
    }

    void PreSave()
    {
    }
}
