/// <summary>
/// Marks a component that emits the game's sounds.
/// </summary>
public interface ISoundEmitter
{
}
