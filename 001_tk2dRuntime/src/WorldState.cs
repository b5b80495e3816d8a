using System.Globalization;

/// <summary>
/// The save-state store. Every object that remembers itself keeps its values here as strings under
/// its own key; scr_LoadSaveManager writes WorldData to the save file and reads it back. The store
/// lives for the whole run, across level loads.
/// </summary>
public class WorldState
{
    public static readonly WorldState Instance = new WorldState();

    public WorldData WorldData = new WorldData();

    /// <summary>
    /// Set on the player's death and read by the next restore; it is not saved and Clear leaves it.
    /// </summary>
    public bool Playerdied;

    public delegate void WorldStateEventDelegate();

    /// <summary>
    /// Raised before a save, so listeners write their live state into WorldData.
    /// </summary>
    public event WorldStateEventDelegate PreSave;

    /// <summary>
    /// Raised after a save file has been read into WorldData.
    /// </summary>
    public event WorldStateEventDelegate PostLoad;

    public void FirePreSave()
    {
        if (PreSave != null)
        {
            PreSave();
        }
    }

    public void FirePostLoad()
    {
        if (PostLoad != null)
        {
            PostLoad();
        }
    }

    public void Clear()
    {
        WorldData.Data.Clear();
    }

    /// <summary>
    /// Removes the one key given; callers clear each key of a group by name.
    /// </summary>
    public void ClearState(string id)
    {
        WorldData.Data.Remove(id);
    }

    // A miss, or a value that does not parse as the asked type, returns false and the type's default.
    public bool GetBoolState(string id, out bool value)
    {
        string s;
        value = false;
        return WorldData.Data.TryGetValue(id, out s) && bool.TryParse(s, out value);
    }

    public bool GetIntState(string id, out int value)
    {
        string s;
        value = 0;
        return WorldData.Data.TryGetValue(id, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
    }

    public bool GetFloatState(string id, out float value)
    {
        string s;
        value = 0f;
        return WorldData.Data.TryGetValue(id, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    public bool GetStringState(string id, out string value)
    {
        return WorldData.Data.TryGetValue(id, out value);
    }

    public void SaveBoolState(string id, bool value)
    {
        WorldData.Data[id] = value.ToString();
    }

    public void SaveIntState(string id, int value)
    {
        WorldData.Data[id] = value.ToString(CultureInfo.InvariantCulture);
    }

    public void SaveFloatState(string id, float value)
    {
        WorldData.Data[id] = value.ToString("R", CultureInfo.InvariantCulture);
    }

    public void SaveStringState(string id, string value)
    {
        WorldData.Data[id] = value;
    }
}
