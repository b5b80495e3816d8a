/// <summary>
/// Writes the world data to a save file under persistentDataPath.
/// </summary>
public interface ISerializer
{
    void WriteState(WorldData state, string saveName, string displayName);
}
