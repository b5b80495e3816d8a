/// <summary>
/// Reads a save file under persistentDataPath into the world state.
/// </summary>
public interface IDeserializer
{
    void ReadState(WorldState state, string name);
}
